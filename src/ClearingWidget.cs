/*
 * Shows the ball game's end-of-level panels: a win title, a star-rated success table, a failure
 * panel, a quit confirmation and a lose-life confirmation. The success table needs two inputs that
 * can arrive in either order: the win-animation-finished event and the result passed to
 * DoShowWinTable. PlayWinTableAnim runs when the second of these arrives. CloseAll clears the
 * screen before each panel is shown. Button handlers wired in Start lead to retrying, buying extra
 * turns, quitting or sharing, and most of them destroy the widget and hand control to
 * BallGameManager.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using BallGame;
using Framework;
using Framework.Data;
using Framework.Event;


public class ClearingWidget : BaseWidget
{
    public GameObject Title_Win;
    public GameObject Battle_Success;
    public GameObject LoseLife_Confirm;

    public GameObject Btn_NextLevel;
    public GameObject Btn_Retry;
    public GameObject Btn_SuccessRetry;
    public GameObject Btn_Quit;
    public GameObject Btn_FailureQuit;
    public GameObject Btn_LoseLifeQuit;
    public GameObject Btn_Close;
    public GameObject Btn_Share;
    public GameObject Btn_Extra;
    public GameObject Btn_EnsureQuit;

    public GameObject Level_Failure;
    public GameObject Quit_Confirm;
    public GameObject Level_Success;

    public UILabel TotalScore;
    public UISprite Sprite_Success;
    public Animator TotalAnimator;
    public Animator otherAnimator;
    public UILabel[] Labels;
    public UILabel TargetLabel;
    public UILabel LabelBuyExtra;

    /// <summary>
    /// Set by DoShowWinTable and read by PlayWinTableAnim; it stays null until a result arrives.
    /// </summary>
    BallGameResult mBallGameResult;

    /// <summary>
    /// Set when the win title animation event fires, so a later DoShowWinTable can play the table
    /// at once.
    /// </summary>
    private bool bWinAnimFinished = false;
    /// <summary>
    /// Set when a result arrives and cleared when the table plays, so the animation event knows
    /// whether a result is waiting.
    /// </summary>
    private bool bRecordScore = false;
    /// <summary>
    /// Set once the success table is shown; it blocks DoShowWinAnim and any second run of the table
    /// body.
    /// </summary>
    private bool bIsHappyEnding = false;
    /// <summary>
    /// Makes DoShowWinAnim run only once per widget.
    /// </summary>
    private bool bShowWinAnim = false;

    /// <summary>
    /// Both retry buttons share the failure-retry handler, so the life check also applies to
    /// retrying after a win.
    /// </summary>
    private void Start()
    {
        UIEventListener.Get(Btn_Quit).onClick               = OnBtn_LevelSuccessQuitClicked;
        UIEventListener.Get(Btn_SuccessRetry).onClick       = OnBtn_LevelFailureRetryClicked;

        UIEventListener.Get(Btn_Retry).onClick              = OnBtn_LevelFailureRetryClicked;
        UIEventListener.Get(Btn_Extra).onClick              = OnBtn_LevelFailureExtraClicked;
        UIEventListener.Get(Btn_FailureQuit).onClick        = OnBtn_LevelFailureQuitClicked;
        UIEventListener.Get(Btn_LoseLifeQuit).onClick       = OnBtn_LoseLifeQuitClicked;
        UIEventListener.Get(Btn_Close).onClick              = OnBtn_CloseClicked;
        UIEventListener.Get(Btn_EnsureQuit).onClick         = OnBtn_EnsureQuit;

        UIEventListener.Get(Btn_NextLevel).onClick          = OnBtn_LevelSuccessNextLevelClicked;
        UIEventListener.Get(Btn_Share).onClick              = OnBtn_LevelSuccessShareClicked;

        // These registrations are undone in OnDestroy; without that, a destroyed widget would
        // still receive these events.
        Game.EventMgr.RegisterEventHandler(EventDefine.BallGameWinAnimFinished,          OnWinAnimPlayFinished);
        Game.EventMgr.RegisterEventHandler(EventDefine.BallGameFailureAnimDownFinished,  OnFailureAnimDownFinished);                                    
    }

    /// <summary>
    /// Hides the four panels and every score label so each panel starts from a blank state;
    /// PlayWinTableAnim re-enables labels by star count. Battle_Success is not touched here.
    /// </summary>
    private void CloseAll()
    {
        Level_Failure.SetActive(false);
        Level_Success.SetActive(false);
        Quit_Confirm.SetActive(false);
        LoseLife_Confirm.SetActive(false);

        for (int i = 0; i < Labels.Length; ++i)
        {
            Labels[i].gameObject.SetActive(false);
        }

        Title_Win.SetActive(false);
    }

    public void DoShowWinAnim()
    {
        // A repeat call, or a call after the success table is up, is ignored.
        if (bShowWinAnim || bIsHappyEnding)
        {
            return;
        }

        bShowWinAnim = true;
        CloseAll();
        //播放Win动画
        Title_Win.SetActive(true);
    }

    //Win动画
    public void OnWinAnimPlayFinished(EventDefine e, System.Object[] param)
    {
        //播放Win动画结束后进入此回调，还要确认DoShowWinTable是否已经走过
        //如果没有，则自己关闭，直接到DoShowWinTable里面去播那个Win结算table动画
        //如果有的话，就可以播WinTable动画了
        bWinAnimFinished = true;
        // The title and Battle_Success are hidden before the table takes over.
        Title_Win.SetActive(false);
        Battle_Success.SetActive(false);

        // If the result has not arrived yet, DoShowWinTable plays the table later. Example: result
        // first gives bRecordScore true and bWinAnimFinished false, so nothing plays; the event
        // then sets bWinAnimFinished, sees bRecordScore and plays.
        if (bRecordScore)
        {
            PlayWinTableAnim();
        }
    }

    //更新Win结算Table,显示Win结算Table的时候就会检查播放动画
    public void DoShowWinTable(BallGameResult result)
    {
        mBallGameResult = result;
        bRecordScore = true;
        //如果Win动画已经播完，则进入播放结算Table动画
        if (bWinAnimFinished)
        {
            PlayWinTableAnim();
        }
    }

    private void PlayWinTableAnim()
    {
        // Clearing this stops a later animation event from replaying the table with the same
        // result.
        bRecordScore = false;
        Title_Win.SetActive(false);

        // Returns early if the table has already been shown, so saving, sounds and analytics
        // happen only once.
        if (bIsHappyEnding)
        {
            return;
        }

        // The result is saved and music, sound and the analytics event start before the panel
        // becomes visible.
        BallGameManager.Instance.SaveSuccessInfor(mBallGameResult);
        Game.Audio.PlayMusic(BallGameDefine.SoundName.Music_Game.ToString(), 1.0f, 0.0f);
        //设置播放胜利音效
        Game.Audio.PlaySound(BallGameDefine.SoundName.Sound_Ball_Win);
        AnalyticsManager.Instance.RecordEventWithArgsAndValue("11", new Dictionary<string, string>(), BallGameManager.Instance.mBallGameData.cityIdGet);

        Level_Success.SetActive(true);
        bIsHappyEnding = true;
        Battle_Success.SetActive(true);

        int level = BallGameManager.Instance.mBallGameData.cityIdGet;
        TargetLabel.text = string.Format(Game.Globalization.GetWord(LanguageIDDefine.GoalWidgetTitle), level);

        // Indexes 1 and 2 are read, so the list must hold at least three entries for a 1- or
        // 2-star result.
        List<int> iScores = DataPool.GetLevelThreeStarScore(level);

        // With 1 star, Labels[1] and Labels[2] show iScores[1] and iScores[2]; with 2 stars, only
        // Labels[2] shows iScores[2]; with 3 stars, no label shows. Any other count only logs an
        // error and leaves the animator and sprite unchanged, but the score below is still
        // written.
        switch (mBallGameResult.StarCount)
        {
            case 1:
                TotalAnimator.Play("1xing");
                Labels[1].gameObject.SetActive(true);
                Labels[2].gameObject.SetActive(true);
                Labels[1].text = iScores[1].ToString();
                Labels[2].text = iScores[2].ToString();
                Sprite_Success.spriteName = "win_Success";
                break;
            case 2:
                TotalAnimator.Play("2xing");
                Labels[2].gameObject.SetActive(true);
                Labels[2].text = iScores[2].ToString();
                Sprite_Success.spriteName = "win_Great";
                break;
            case 3:
                TotalAnimator.Play("3xing");
                Sprite_Success.spriteName = "win_Perfect";
                break;
            default:
                Game.LogError("Why Star != 1 2 3");
                break;
        }
        TotalScore.text = mBallGameResult.Score.ToString();
    }

    /// <summary>
    /// Fills the extra-turns price text, then raises a persistent failure counter. On a first
    /// failure the key is absent, so it is set to 0 and then becomes 1.
    /// </summary>
    public void DoShowFailure()
    {
        LabelBuyExtra.text = string.Format(Game.Globalization.GetWord(LanguageIDDefine.BuyExtraTimes), BallGameDefine.ExtraTimes);
        
        if (!PlayerPrefs.HasKey(PlayerPrefsKeys.FailureCount))
        {
            PlayerPrefs.SetInt(PlayerPrefsKeys.FailureCount, 0);
        }

        PlayerPrefs.SetInt(PlayerPrefsKeys.FailureCount, PlayerPrefs.GetInt(PlayerPrefsKeys.FailureCount) + 1);

        CloseAll();
        Level_Failure.SetActive(true);
    }

    public void DoShowQuitConfirm()
    {
        CloseAll();
        Quit_Confirm.SetActive(true);
    }

    /// <summary>
    /// Plays the "Failure" state on the second animator when the failure-down animation event
    /// arrives.
    /// </summary>
    public void OnFailureAnimDownFinished(EventDefine e, System.Object[] param)
    {
        otherAnimator.Play("Failure");
    }

    /// <summary>
    /// Reveals the next-level and retry buttons; its signature matches the event-handler form.
    /// </summary>
    public void OnSuccessAnimFinished(EventDefine e, System.Object[] param)
    {
        Btn_NextLevel.SetActive(true);
        Btn_SuccessRetry.SetActive(true);
    }

    //成功退出
    private void OnBtn_LevelSuccessQuitClicked(GameObject button)
    {
        // The widget is destroyed before GameQuit runs.
        DestroyImmediate(this.gameObject);
        BallGameManager.Instance.GameQuit();
    }

    //下一关
    private void OnBtn_LevelSuccessNextLevelClicked(GameObject button)
    {
        // Sets the flag to true before quitting; OnBtn_EnsureQuit sets it to false.
        Game.DataPool.m_bSucceedTryFaceLevel = true;
        BallGameManager.Instance.GameQuit();
    }

    //重试
    private void OnBtn_LevelFailureRetryClicked(GameObject button)
    {
        //如果生命不足则不启动游戏
        if (Game.DataPool.m_LifeMng.GetLife() > 0)
        {
            // RetryHandler is called before the widget destroys itself.
            BallGameManager.Instance.RetryHandler();
            DestroyImmediate(this.gameObject);
        }
        else
        {
            //进入付费界面
            AddLifeWidget pay = Game.UI.ShowWidget(UINames.AddLifeWidget, false) as AddLifeWidget;
            pay.Init();
        }
    }

    //购买额外回合
    private void OnBtn_LevelFailureExtraClicked(GameObject button)
    {
        // There are three paths. If the player owns the extra-turns prop, it is used up,
        // ExtraTimes turns are added, the scene mask and tips are shown, game music resumes and
        // the widget closes. If diamonds are below the prop's price, the current widget closes and
        // a gift bag opens. Otherwise the prop shop box opens.
        if (Game.DataPool.GetPropsCountByType(BallGame.BallGamePropsType.Props_AddTimes) > 0)
        {
            Game.DataPool.UseProps(BallGame.BallGamePropsType.Props_AddTimes);
            BallGameManager.Instance.mBallGameData.BuyExtraTimes(BallGameDefine.ExtraTimes);
            BallGameManager.Instance.mBallGameSceneManager.BlackMask.SetActive(true);
            BallGameManager.Instance.mBallGameSceneManager.m_SpawnManager.ShowTips();
            Game.Audio.PlayMusic(BallGameDefine.SoundName.Music_Game.ToString(), 1.0f, BallGameDefine.Music_SoundScale);
            DestroyImmediate(this.gameObject);
            return;
        }

        if (Game.DataPool.DiamondCount < DataPool.GetDiamondPriceOfProps(BallGame.BallGamePropsType.Props_AddTimes))
        {
            Game.UI.CloseWidget();
            var giftW = Game.UI.ShowWidget(UINames.GiftBagWidget, false) as GiftBagWidget;
            giftW.Init(GiftBagWidget.GiftBagType.Android_ShuangWanBag, false);
        }
        else
        {
            //购买道具道具界面
            GameObject Props = Game.UI.ShowUIItem(UINames.PropShopBox);
            // The shop box is placed under the widget root, with local position and scale reset,
            // so it shows at the origin at unit scale.
            Props.transform.parent = Game.Config._Widgets;
            Props.transform.localPosition = Vector3.zero;
            Props.transform.localScale = Vector3.one;
            Props.GetComponent<PropShopBox>().Init((int)BallGame.BallGamePropsType.Props_AddTimes);
        }
    }

    /// <summary>
    /// Records the failure in analytics and switches to the lose-life confirmation. A life is lost
    /// only when that second panel is confirmed.
    /// </summary>
    private void OnBtn_LevelFailureQuitClicked(GameObject button)
    {
        int level = BallGameManager.Instance.mBallGameData.cityIdGet;
        AnalyticsManager.Instance.RecordLevelFailed(level.ToString());
        AnalyticsManager.Instance.RecordEventWithArgsAndValue("12", new Dictionary<string, string>(), level);
        LoseLife_Confirm.SetActive(true);
        Level_Failure.SetActive(false);
    }

    private void OnBtn_LoseLifeQuitClicked(GameObject button)
    {
        // The widget is destroyed first; the level is then read from BallGameManager, which is
        // unaffected.
        DestroyImmediate(this.gameObject);
        int level = BallGameManager.Instance.mBallGameData.cityIdGet;
        AnalyticsManager.Instance.RecordLevelFailed(level.ToString());
        AnalyticsManager.Instance.RecordEventWithArgsAndValue("12", new Dictionary<string, string>(), level);
        BallGameManager.Instance.QuitAndLoseLife();
    }

    private void OnBtn_CloseClicked(GameObject button)
    {
        // Only closes this widget, with no change to game state.
        DestroyImmediate(this.gameObject);
    }

    private void OnBtn_EnsureQuit(GameObject button)
    {
        // Reached from the quit confirmation; it clears the flag before quitting.
        DestroyImmediate(this.gameObject);
        Game.DataPool.m_bSucceedTryFaceLevel = false;
        BallGameManager.Instance.GameQuit();
    }

    private void OnBtn_LevelSuccessShareClicked(GameObject button)
    {
        // The texture is encoded with EncodeToJPG and written to the persistent data path, and
        // both share routes use this file.
        string sharePath = Application.persistentDataPath + "/Share.png";
        Texture2D shareTexture = Game.ResourceMgr.LoadTexture("UITextures/Share1") as Texture2D;
        File.WriteAllBytes(sharePath, shareTexture.EncodeToJPG());

        // The current channel's package name decides the route. If it differs from the compared
        // name, an Android activity method receives the title and file path; otherwise the Social
        // API shares the file directly.
        if (BallGameDefine.ChannelPackageNames[(int)BallGameDefine.CurrentChannel] != "com.bridarel.help")
        {
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            activity.Call("ShowSystemShareUI", new object[] { Game.Globalization.GetWord(LanguageIDDefine.ShareTitle), sharePath });
        }
        else
        {
            Social.SetWechatAppIdAndSecret(BallGameDefine.WeChatAppID, BallGameDefine.AppSign);
            Social.SetTargetUrl(BallGameDefine.ShareHost);
            Social.DirectShare(Platform.WEIXIN_CIRCLE, string.Empty, sharePath, ShareCallBack);
        }
    }

    /// <summary>
    /// Pairs with the registrations in Start.
    /// </summary>
    public void OnDestroy()
    {
        Game.EventMgr.UnregisterEventHandler(EventDefine.BallGameWinAnimFinished, OnWinAnimPlayFinished);
        Game.EventMgr.UnregisterEventHandler(EventDefine.BallGameFailureAnimDownFinished, OnFailureAnimDownFinished);
    }

    static void ShareCallBack(Platform platform, int stCode, System.Object data)
    {
        // Status 200 is logged as success; any other status logs the callback data cast to string.
        switch (stCode)
        {
            case 200:
                {
                    Debug.Log("Share Sucess");
                    break;
                }
            default:
                {
                    Debug.Log("Share Error" + (string)data);
                    break;
                }
        }
    }
}
