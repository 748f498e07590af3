/*
 * Fills in a level goal popup and lets the player close it or start the level. Init stores the
 * level record and builds the view: an icon layout chosen by the number of game types, three star
 * score thresholds, earned stars, intro text and title. The start button closes the widget, saves
 * the encoded level index to PlayerPrefs, then has the game manager start that level.
 */
using UnityEngine;
using Framework.Data;
using System.Collections.Generic;
using BallGame;

public class GoalWidget : BaseWidget
{
    public GameObject okBtn;
    public GameObject[] stars;
    public UILabel[] limitvals;
    public UILabel title;
    public UISprite[] icons;
    public UISprite[] icons2;
    public UISprite starTypeIcon;
    public UILabel desc;
    public GameObject btnStart;

    LevelData levelData;

	// Use this for initialization
	void Start () 
    {
        // Resets gravity to the standard downward 9.81 each time this widget starts.
        Physics.gravity = new Vector3(0f, -9.81f, 0f);
        UIEventListener.Get(okBtn).onClick = OnOK;
		UIEventListener.Get(btnStart).onClick = OnStart;
	}

   /// <summary>
   /// Must run before the start button is pressed, since OnStart reads levelData.
   /// </summary>
   public void Init(LevelData data)
    {
        levelData = data;
        btnStart.SetActive(true);
        InitView();
    }

    void InitView()
    {
        List<BallGameType> types = null;
        List<int> targetScores = null;
        types = BallGameTypeManager.GetGameTypeListByLevelID(levelData.LevelIndex);
        // Three or more types use the three-icon group and ignore any type past the third; two use
        // the two-icon group; otherwise the single icon is used.
        if (types.Count >= 3)
        {
            icons[0].transform.parent.gameObject.SetActive(true);
            icons[0].spriteName = ((BallGameTypeIcon)types[0]).ToString();
            icons[1].spriteName = ((BallGameTypeIcon)types[1]).ToString();
            icons[2].spriteName = ((BallGameTypeIcon)types[2]).ToString();
        }
        else if (types.Count == 2)
        {
            icons2[0].transform.parent.gameObject.SetActive(true);
            icons2[0].spriteName = ((BallGameTypeIcon)types[0]).ToString();
            icons2[1].spriteName = ((BallGameTypeIcon)types[1]).ToString();
        }
        else
        {
            starTypeIcon.transform.parent.gameObject.SetActive(true);
            starTypeIcon.spriteName = ((BallGameTypeIcon)types[0]).ToString();
        }

        targetScores = DataPool.GetLevelThreeStarScore(levelData.LevelIndex);

        // Expects at least three thresholds; all stars are hidden here and re-lit below from
        // StarCount.
        for (int i = 0; i < 3; i++)
        {
            stars[i].SetActive(false);
            limitvals[i].text = targetScores[i].ToString();
        }

        // StarCount lights stars cumulatively: 2 shows stars 0 and 1, values above 3 still show only
        // three.
        if (levelData.StarCount >= 1)
        {
            stars[0].SetActive(true);
        }
        if (levelData.StarCount >= 2)
        {
            stars[1].SetActive(true);
        }
        if (levelData.StarCount >= 3)
        {
            stars[2].SetActive(true);
        }

        desc.text = BallGameTypeManager.GetTypeIntroText(levelData.LevelIndex, types);
        title.text = string.Format(Game.Globalization.GetWord(LanguageIDDefine.GoalWidgetTitle), levelData.LevelIndex.ToString());
    }

    void OnOK(GameObject go)
    {
        Game.UI.CloseWidget();
    }

    void OnStart(GameObject go) 
    {
        OnOK(null);
        PlayerPrefs.SetString(PlayerPrefsKeys.LastEnterLevel, StringMyEncode.encode(levelData.LevelIndex.ToString()));
        BallGameManager.Instance.InitGame(levelData.LevelIndex, false);
    }

    BallGameDefine.RewardType GetRewardType() 
    {
        // Range with ints excludes 25, so val is 0 to 24: 0–4 gives Color (5 in 25, 20%), 5–14
        // Cross (40%), 15–24 Bomb (40%).
        var val = Random.Range(0, 25);
        if (val < 5)
        {
            return BallGameDefine.RewardType.Color_Props;
        }
        else if (val < 15)
        {
            return BallGameDefine.RewardType.Cross_Props;
        }
        else
        {
            return BallGameDefine.RewardType.Bomb_Props;
        }
    }

	void OnDestroy()
	{
	}
}
