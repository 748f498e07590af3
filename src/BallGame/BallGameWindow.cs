/*
 * Drives the on-screen side of a ball-linking round. While the pointer is held, it raycasts to add
 * balls or jelly blocks to the selection and shows a preview of the special ball that the current
 * chain length would earn. On release, it either applies the active prop or decides whether to
 * save the chain, creating bomb, cross or colour balls first. Event handlers for score, steps,
 * results and prop counts drive the labels, the last-five-steps banner, the step-counter pulse and
 * the props bar. All handlers read the shared flags and data of the BallGameManager singleton
 * cached in Awake. GameInit resets the window for each round, and OnDestroy removes the event
 * handlers that Start adds.
 */
using System.Collections;
using System.Collections.Generic;
using Framework.Data;
using Framework.Event;
using UnityEngine;

namespace BallGame
{
    public class BallGameWindow : BaseWindow
    {
        /// <summary>
        /// Cached from the singleton in Awake; every handler reads its pause, ending, guide and
        /// props flags and its mBallGameData.
        /// </summary>
        private BallGameManager manager;
        /// <summary>
        /// Camera that renders the balls; used to raycast for balls and to turn the pointer into
        /// world space. It is filled from Game.Config in Awake and again in CheckTouchObject if it
        /// is still null.
        /// </summary>
        private Camera currentGameCamera;

        public UILabel mScoreLab;
        public UILabel mCurrentStep;
        public UILabel mLastStepLab;

        public GameObject mPropsBar;
        public GameObject mMenuMask;
        public GameObject mStepEffectRoot;
        public GameObject mNoCanSave;

        public GameObject mMissionBar;
        public GameObject mSingleMission;
        public GameObject mDoubleMission;
        public GameObject mMultiMission;
        public UILabel mMissionIntroLab;

        public UISprite mMissionSprite;

        public UISprite[] mMissionGroupSprites;

        /// <summary>
        /// Parent of every special ball created here, and the spawner used for glass balls. If it
        /// is null, only an error is logged, and later use would throw.
        /// </summary>
        private BallGameSpawn gameSpawn;

        /// <summary>
        /// Shared by every raycast in this class; each Raycast call overwrites it, so its collider
        /// is read straight after the call that filled it.
        /// </summary>
        private RaycastHit mHit;
        /// <summary>
        /// Preview object that follows the pointer. Its name is compared with the tip type's enum
        /// name to decide whether it must be replaced.
        /// </summary>
        private GameObject specialBallTip;

        /// <summary>
        /// The names of these buttons must parse as BallGamePropsType integers. mPropsCountLables
        /// and mPropsCountPresents are indexed in parallel with this array, so they need at least
        /// as many entries. Index 5 must exist because the last-five-steps effect is attached to
        /// it.
        /// </summary>
        public GameObject[] mPropsButtons;

        public UILabel[] mPropsCountLables;

        /// <summary>
        /// Active when the prop count is zero, showing the buy option. ShowPropTip treats an
        /// inactive entry as an owned prop.
        /// </summary>
        public GameObject[] mPropsCountPresents;

        public GameObject mMenuButton;

        public GameObject[] mMenuIcons;

        public TweenAlpha mTopBarTweenAlpha;

        public TweenAlpha mMenuTweenAlpha;

        public GameObject mGravityHint;

        public GameObject mHelpButton;

        public GameObject mSettingButton;

        public GameObject mMissionTopBar;

        public GameObject mMissionFinishTipsButton;

        public GameObject mFiveTimesLab;

        public UILabel mFiveTimesText;

        public Animator mPropTipAnimator;

        public Transform mBuyConfirmParent;

        public GameObject goWidgetRoot;

        public GameObject mPropsGuideMask;

        public GameObject mPropsGuideButton;

        public GameObject mPropsGuideHand;

        /// <summary>
        /// Set by UseProps so that OnTouchRelease ignores the mouse-up belonging to the click that
        /// chose the prop.
        /// </summary>
        private bool isPropsJustSelected;

        /// <summary>
        /// Prop last chosen by the player. RefreshPropsCount compares it with a button that has run
        /// out to decide whether to offer the gift bag, then resets it to None.
        /// </summary>
        private BallGamePropsType usingPropsType;

        void Start()
        {
            // Each registration here has a matching removal in UnregisterEvents, which OnDestroy
            // calls.
            Game.EventMgr.RegisterEventHandler(EventDefine.BallGameScoreChanged, OnScoreUpdate);
            Game.EventMgr.RegisterEventHandler(EventDefine.BallGameTimesUpdated, TimesUpdate);
            Game.EventMgr.RegisterEventHandler(EventDefine.BallGameResultWait, OnBallGameResultWait);
            Game.EventMgr.RegisterEventHandler(EventDefine.BallGameRefreshPropsCount, RefreshPropsCount);
            UIEventListener.Get(mMenuButton).onClick = OnMenuButtonClick;
            // The menu icons are expected in the order exit, help, settings, so at least three are
            // needed.
            UIEventListener.Get(mMenuIcons[0]).onClick = OnExitClick;
            UIEventListener.Get(mMenuIcons[1]).onClick = OnHelpClick;
            UIEventListener.Get(mMenuIcons[2]).onClick = OnSettingClick;
            UIEventListener.Get(mMenuMask).onClick = OnMenuMaskClick;
            for (int i = 0; i < mPropsButtons.Length; i++)
            {
                // Each buy object is wired by the same index as its button; OnPropsBuyClick reads
                // the shop item from the name of the buy object's parent.
                UIEventListener.Get(mPropsButtons[i]).onClick = OnPropsButtonClick;
                UIEventListener.Get(mPropsCountPresents[i]).onClick = OnPropsBuyClick;
            }
        }

        /// <summary>
        /// Unity runs Awake before Start and before any Update, so every other method can rely on
        /// manager being set.
        /// </summary>
        void Awake()
        {
            manager = BallGameManager.Instance;
            if (currentGameCamera == null)
                currentGameCamera = Game.Config.gameBallCamera;
            if (gameSpawn == null)
                gameSpawn = manager.mBallGameSceneManager.m_SpawnManager;
            if (gameSpawn == null)
                Game.LogError("Ball Game Spawn is Null");
        }

        void Update()
        {
            // Both pause and game ending freeze input: no selection, no release handling and no
            // tip.
            if (manager.mIsPause)
                return;
            if (manager.mIsGameEnding)
                return;

            // Holding: select balls and show the tip of the special ball
            if (manager.mBallGameData.CanOpenSelectedBox && Input.GetMouseButton(0))
            {
                CheckTouchObject();
                int selectedSteps = manager.mBallGameData.SelectedBallCount;
                SpecialBallTips tipType = SpecialBallTips.None;
                // Two or more colour balls in the chain leave tipType as None without destroying
                // the current preview, so any existing preview stays where it was.
                if (manager.mBallGameData.GetBallInSelectionByType<ColorBall>(typeof(ColorBall)).Count >= 2)
                    Game.Log("Two Color Or More");
                else if (selectedSteps >= 4 && selectedSteps <= 5)
                    tipType = SpecialBallTips.BombBall;
                else if (selectedSteps >= 8)
                    tipType = SpecialBallTips.ColorBall;
                else if (selectedSteps >= 6)
                    tipType = SpecialBallTips.BigCross;
                else
                {
                    if (specialBallTip != null)
                        Destroy(specialBallTip);
                    specialBallTip = null;
                }

                if (tipType != SpecialBallTips.None)
                {
                    // The preview is replaced only when the tip type changes. Its GameObject name
                    // must equal the tip enum's name, or it would be recreated every frame.
                    if (specialBallTip == null)
                        specialBallTip = manager.mFactory.CreateSpecialBallTip(tipType);
                    else if (specialBallTip.name != tipType.ToString())
                    {
                        Destroy(specialBallTip);
                        specialBallTip = manager.mFactory.CreateSpecialBallTip(tipType);
                    }
                    specialBallTip.transform.localScale = new Vector3(1.5f, 1.5f, 1f);
                    // The preview follows the pointer in world space, offset one unit up and nine
                    // units along z from the pointer's world point.
                    specialBallTip.transform.position = currentGameCamera.ScreenToWorldPoint(Input.mousePosition) + new Vector3(0f, 1f, -9f);
                }
            }

            // Released
            if (Input.GetMouseButtonUp(0))
            {
                if (!manager.mIsGuideLevel)
                    StartCoroutine(DelayShowMenu());
                OnTouchRelease();
                manager.mBallGameData.HasSpecialBallSelected = false;
                Destroy(specialBallTip);
                specialBallTip = null;
                manager.mBallGameData.ClearSelect();
            }
        }

        /// <summary>
        /// Resets labels and bars at the start of a round. The score shows killed over needed, for
        /// example "3/20"; the steps show total minus used, for example 25 total with 0 used shows
        /// "25".
        /// </summary>
        public void GameInit()
        {
            mScoreLab.text = manager.mBallGameData.fubenManager.GetTotalKilled().ToString() + "/" + manager.mBallGameData.fubenManager.GetTotalNeedKill().ToString();
            mCurrentStep.text = (manager.mBallGameData.TotalTimesGet - manager.mBallGameData.usedTimesGet).ToString();
            // A retry reuses the window, so what TimesUpdate hid at zero steps is shown again.
            mCurrentStep.gameObject.SetActive(true);
            mLastStepLab.gameObject.SetActive(false);
            mMenuButton.SetActive(true);
            specialBallTip = null;
            // Anchors the five-step banner before any TimesUpdate can animate it.
            mFiveTimesLab.GetComponent<CenterInCamera>().AdjustManually();
            RefreshMissionBar();
            usingPropsType = BallGamePropsType.None;
            // Called with usingPropsType already None, so no gift bag can open during
            // initialisation.
            RefreshPropsCount(EventDefine.BallGameRefreshPropsCount, null);

            Color limitColor = manager.mBallGameSceneManager.TouchController.GetComponent<SpriteRenderer>().color;
            // Dims the touch area sprite to 48% opacity.
            limitColor.a = 0.48f;
            manager.mBallGameSceneManager.TouchController.GetComponent<SpriteRenderer>().color = limitColor;

            // Guide levels start without menu, top bar or props bar; QuitGuideMode brings them
            // back.
            if (manager.mIsGuideLevel)
            {
                mMenuTweenAlpha.gameObject.SetActive(false);
                mTopBarTweenAlpha.gameObject.SetActive(false);
                mPropsBar.SetActive(false);
            }
            // Starts the repeating prop-hint loop.
            RestartPropTip();
        }

        /// <summary>
        /// The string forms of StopCoroutine and StartCoroutine are paired so that a restart stops
        /// the previous ShowPropTip run, leaving one loop at a time.
        /// </summary>
        void RestartPropTip()
        {
            StopCoroutine("ShowPropTip");
            StartCoroutine("ShowPropTip");
        }

        /// <summary>
        /// Every three seconds, and only outside game end, pause, guide levels and props mode,
        /// picks a random owned prop button. It moves the tip animator onto that button and moves
        /// the button's child named "Sprite" under the animator so the animation moves it.
        /// RestorePropTipSprite puts the sprite back. Restarting at the end makes this a repeating
        /// loop even when nothing was shown.
        /// </summary>
        IEnumerator ShowPropTip()
        {
            yield return new WaitForSeconds(3f);
            if (!manager.mIsGameEnding && !manager.mIsPause && !manager.mIsGuideLevel && !manager.mIsUsingProps)
            {
                // Buttons of the props that the player owns
                List<GameObject> ownedProps = new List<GameObject>();
                for (int i = 0; i < mPropsButtons.Length; i++)
                {
                    if (!mPropsCountPresents[i].activeSelf)
                        ownedProps.Add(mPropsButtons[i]);
                }
                // With no owned props there is nothing to hint at, and the loop just waits again.
                if (ownedProps.Count > 0)
                {
                    int index = Random.Range(0, ownedProps.Count);
                    mPropTipAnimator.transform.parent = ownedProps[index].transform;
                    mPropTipAnimator.transform.localPosition = Vector3.zero;
                    ownedProps[index].transform.FindChild("Sprite").parent = mPropTipAnimator.transform;
                    mPropTipAnimator.gameObject.SetActive(true);
                    mPropTipAnimator.Play("1");
                    StartCoroutine(RestorePropTipSprite());
                }
            }
            RestartPropTip();
        }

        /// <summary>
        /// Waits for the length of the legacy Animation clip. It then moves the animator's first
        /// child, the borrowed sprite, back to the animator's parent, which is the button, and
        /// hides the animator. The animator itself stays under that button until the next hint
        /// moves it.
        /// </summary>
        IEnumerator RestorePropTipSprite()
        {
            yield return new WaitForSeconds(mPropTipAnimator.GetComponent<Animation>().clip.length);
            mPropTipAnimator.transform.GetChild(0).parent = mPropTipAnimator.transform.parent;
            mPropTipAnimator.gameObject.SetActive(false);
        }

        /// <summary>
        /// Restores what GameInit hid on guide levels. ShowOrHideMenuAndTopBar returns early while
        /// mIsGuideLevel is true, so the menu and top bar only come back if that flag was cleared
        /// first; the props bar is shown in either case.
        /// </summary>
        public void QuitGuideMode()
        {
            ShowOrHideMenuAndTopBar(true);
            mPropsBar.SetActive(true);
        }

        /// <summary>
        /// Chooses a mission layout by the number of goal types: 3 or more uses the multi layout
        /// with no icons set, 2 uses the double layout and 1 the single. With 0, only the intro
        /// text shows.
        /// </summary>
        private void RefreshMissionBar()
        {
            mMissionBar.SetActive(true);
            List<BallGameType> ballTypes = manager.mBallGameData.fubenManager.currentGameTypeList;
            mSingleMission.SetActive(false);
            mDoubleMission.SetActive(false);
            mMultiMission.SetActive(false);
            if (ballTypes.Count >= 3)
            {
                mMultiMission.SetActive(true);
            }
            else if (ballTypes.Count == 2)
            {
                mDoubleMission.SetActive(true);
                // The goal type is cast to BallGameTypeIcon, and that enum's name is used as the
                // sprite name. Both enums must share numeric values, and the atlas must hold
                // sprites with those names.
                mMissionGroupSprites[0].spriteName = ((BallGameTypeIcon)ballTypes[0]).ToString();
                mMissionGroupSprites[1].spriteName = ((BallGameTypeIcon)ballTypes[1]).ToString();
            }
            else if (ballTypes.Count == 1)
            {
                mSingleMission.SetActive(true);
                mMissionSprite.spriteName = ((BallGameTypeIcon)ballTypes[0]).ToString();
            }
            mMissionIntroLab.text = BallGameTypeManager.GetTypeIntroText(manager.mBallGameData.cityIdGet, ballTypes);
            StartCoroutine(HideMissionBar());
        }

        /// <summary>
        /// Hides the mission bar after one second. For gravity walls it then shows the gravity hint
        /// for two seconds.
        /// </summary>
        public IEnumerator HideMissionBar()
        {
            yield return new WaitForSeconds(1f);
            mMissionBar.SetActive(false);
            if (Game.Config.ballGameWallManager.wallType == BallGameWallType.GravityWalls)
            {
                mGravityHint.SetActive(true);
                StartCoroutine(HideGravityHint());
            }
        }

        public IEnumerator HideGravityHint()
        {
            yield return new WaitForSeconds(2f);
            mGravityHint.SetActive(false);
        }

        /// <summary>
        /// Hides the warning and re-enables its TweenAlpha so the fade plays again the next time
        /// the object is activated.
        /// </summary>
        public void OnNoCanSaveTweenFinish()
        {
            mNoCanSave.SetActive(false);
            mNoCanSave.GetComponent<TweenAlpha>().enabled = true;
        }

        /// <summary>
        /// The button's vertical flip doubles as the menu's open or closed state: unflipped means
        /// closed. Opening activates the mask and the icons before tweening them out. Closing only
        /// reverses the tweens; OnMenuTweenFinished deactivates the icons afterwards.
        /// </summary>
        void OnMenuButtonClick(GameObject go)
        {
            if (go.GetComponent<UISprite>().flip == UISprite.Flip.Nothing)
            {
                // Open the menu
                mMenuMask.SetActive(true);
                go.GetComponent<UISprite>().flip = UISprite.Flip.Vertically;
                go.GetComponentInChildren<UIWidget>().alpha = 1f;
                foreach (GameObject icon in mMenuIcons)
                {
                    icon.SetActive(true);
                    icon.GetComponent<TweenPosition>().PlayForward();
                }
            }
            else
            {
                // Close the menu
                mMenuMask.SetActive(false);
                go.GetComponentInChildren<UIWidget>().alpha = 1f;
                go.GetComponent<UISprite>().flip = UISprite.Flip.Nothing;
                foreach (GameObject icon in mMenuIcons)
                {
                    icon.GetComponent<TweenPosition>().PlayReverse();
                }
            }
        }

        /// <summary>
        /// Deactivates the icons only once the button is back to unflipped, that is, after a close
        /// tween has finished.
        /// </summary>
        public void OnMenuTweenFinished(GameObject obj)
        {
            if (obj.GetComponent<UISprite>().flip == UISprite.Flip.Nothing)
            {
                foreach (GameObject go in mMenuIcons)
                {
                    go.SetActive(false);
                }
            }
        }

        void OnExitClick(GameObject go)
        {
            manager.ShowQuitConfirm();
        }

        void OnHelpClick(GameObject go)
        {
            Game.UI.ShowWidget(UINames.Helpwidget, false);
        }

        void OnSettingClick(GameObject go)
        {
            Game.UI.ShowWidget(UINames.SettingWidget, false);
        }

        /// <summary>
        /// The mask is active only while the menu is open, so toggling the menu button from here
        /// always closes it.
        /// </summary>
        void OnMenuMaskClick(GameObject go)
        {
            go.SetActive(false);
            OnMenuButtonClick(mMenuButton);
        }

        /// <summary>
        /// Deactivates a faded element once its alpha reaches exactly zero, as after a PlayReverse
        /// fade-out. A fade-in ends at non-zero alpha and leaves the object active. The UIRect is
        /// looked up on the object itself, then among its children.
        /// </summary>
        public void OnBtnTweenAlphaFinished(GameObject obj)
        {
            UIRect btn = obj.GetComponent<UIRect>();
            if (btn == null)
                btn = obj.GetComponentInChildren<UIRect>();

            if (btn != null)
            {
                if (btn.alpha == 0f)
                {
                    obj.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Restarting by name keeps one pending spawn. A second call within three seconds cancels
        /// the first and starts the wait again.
        /// </summary>
        void CreateGlassBall()
        {
            StopCoroutine("BeginCreateGlassBall");
            StartCoroutine("BeginCreateGlassBall");
        }

        IEnumerator BeginCreateGlassBall()
        {
            yield return new WaitForSeconds(3f);
            gameSpawn.SpawnBallsByType(BallType.Glass, 10, null);
        }

        /// <summary>
        /// First ray uses the UI camera: any UI collider within 100 units means the pointer is over
        /// the interface. In that case no ball is selected and the out-of-range check is skipped.
        /// </summary>
        void CheckTouchObject()
        {
            // Touches on the interface are ignored
            Physics.Raycast(Game.Config.uiBallCamera.ScreenPointToRay(Input.mousePosition), out mHit, 100f);
            if (mHit.collider != null)
                return;

            // During a guide, touches only count while the guide hand is showing.
            if (manager.mIsGuideLevel && manager.mGuideManager.CurrGuideState != BallGameGuideStep.OnShowGuideHand)
                return;

            if (manager.mIsUsingProps)
                return;

            // Lets the data layer update the current selection before a new ball is added.
            manager.mBallGameData.CheckSelectedBall();
            if (currentGameCamera == null)
                currentGameCamera = Game.Config.gameBallCamera;

            Physics.Raycast(currentGameCamera.ScreenPointToRay(Input.mousePosition), out mHit, 100f);
            if (mHit.collider != null)
            {
                BallObjectBase ballObj = mHit.collider.transform.GetComponent<BallObjectBase>();
                if (ballObj == null)
                    ballObj = mHit.collider.transform.parent.GetComponent<BallObjectBase>();

                if (ballObj != null)
                {
                    ObjectType hitObjectType = ballObj.GetObjectType();
                    if (hitObjectType == ObjectType.Ball)
                    {
                        BallBase curBall = ballObj as BallBase;
                        // Fire, glass and ice balls can neither start nor join a chain.
                        if (curBall.GetBallType() == BallType.FireBall
                            || curBall.GetBallType() == BallType.Glass
                            || curBall.GetBallType() == BallType.IceBall)
                            return;

                        // With a chain already started, the data layer decides whether this ball
                        // may join.
                        if (manager.mBallGameData.SelectedBallCount >= 1)
                        {
                            curBall.Selected = manager.mBallGameData.CheckIfCanSelected(curBall);
                            CheckHideMenuByTouch(curBall.gameObject);
                        }
                        else if (manager.mIsGuideLevel)
                        {
                            curBall.Selected = manager.mBallGameData.CheckIfCanSelected(curBall);
                            return;
                        }
                        else
                        {
                            // Outside guides the first ball is selected unconditionally.
                            curBall.Selected = true;
                            CheckHideMenuByTouch(curBall.gameObject);
                            return;
                        }
                    }
                    else if (hitObjectType == ObjectType.Block)
                    {
                        BlockBase curBlock = ballObj as BlockBase;
                        // Only jelly blocks can be selected; other blocks fall through to the
                        // out-of-range check.
                        if (curBlock.GetBlockType() == BlockType.Jelly)
                        {
                            if (manager.mBallGameData.SelectedBallCount >= 1)
                            {
                                curBlock.Selected = manager.mBallGameData.CheckIfCanSelected(curBlock);
                                CheckHideMenuByTouch(curBlock.gameObject);
                            }
                            else if (manager.mIsGuideLevel)
                            {
                                curBlock.Selected = manager.mBallGameData.CheckIfCanSelected(curBlock);
                                return;
                            }
                            else
                            {
                                CheckHideMenuByTouch(curBlock.gameObject);
                                curBlock.Selected = true;
                                return;
                            }
                        }
                    }
                }
            }
            // Only reached when nothing selectable was hit, or a ball was added to an existing
            // chain; the data layer compares the pointer's world position with the selection.
            manager.mBallGameData.CheckIfMouseOutRange(currentGameCamera.ScreenToWorldPoint(Input.mousePosition));
        }

        /// <summary>
        /// Props mode: every path here returns without reopening the selection box. A tap on a
        /// choice object finishes the choice. With an already-used brush, tapping any target
        /// cancels. A valid target receives the prop as a one-element list. Anything else cancels
        /// the prop if one is armed.
        /// </summary>
        void OnTouchRelease()
        {
            if (manager.mIsUsingProps)
            {
                // The release that chose the props is skipped
                if (isPropsJustSelected)
                {
                    isPropsJustSelected = false;
                    return;
                }
                // A tap during the prop animation is ignored.
                if (manager.mPropsManager.CheckIfPlayingAnim())
                    return;

                Ray ray = currentGameCamera.ScreenPointToRay(Input.mousePosition);
                Physics.Raycast(ray, out mHit, 100f);
                if (mHit.collider != null)
                {
                    if (manager.mBallGameSceneManager.IfChoosedObj(mHit.collider.gameObject))
                    {
                        // Choice objects must be named with the integer value of a BallIcon, or
                        // int.Parse throws.
                        BallIcon ballIcon = (BallIcon)int.Parse(mHit.collider.gameObject.name);
                        manager.mBallGameSceneManager.OnPropsChooseFinished(ballIcon);
                        return;
                    }

                    BallObjectBase target = mHit.collider.transform.GetComponent<BallObjectBase>();
                    if (target == null)
                        target = mHit.collider.transform.parent.GetComponent<BallObjectBase>();

                    if (target != null)
                    {
                        if (manager.mPropsManager.GetPropsType() == BallGamePropsType.Props_Brush
                            && manager.mPropsManager.CheckIsHaveUse())
                        {
                            manager.mPropsManager.CancelUse();
                            return;
                        }

                        List<BallObjectBase> targets = new List<BallObjectBase>();
                        if (manager.mPropsManager.CheckIsCanUseOn(target))
                        {
                            targets.Add(target);
                            manager.mPropsManager.UseOn(targets);
                            return;
                        }
                    }
                }

                if (manager.mPropsManager.CheckIsBeProps())
                    manager.mPropsManager.CancelUse();
                return;
            }

            // Normal mode decides whether the chain is kept.
            int selectedSteps = manager.mBallGameData.SelectedBallCount;
            // A guide step that expects more balls than were linked keeps nothing. For example, 3
            // linked when 4 are expected just reopens the selection box, and Update then clears
            // the chain.
            if (manager.mIsGuideLevel && selectedSteps < manager.mGuideManager.GetCurrentStepGuideBallCount())
            {
                manager.mBallGameData.CanOpenSelectedBox = true;
                return;
            }

            // Single balls are kept only in the props guide, or when a special ball is selected
            // without a colour ball. Two balls are kept only if one is a colour ball.
            if (selectedSteps == 1 && manager.mIsGuideLevel && manager.mGuideManager.IsPropsGuideMode())
            {
                manager.mBallGameData.SaveSelectedBall();
            }
            else if (manager.mBallGameData.HasSpecialBallSelected && selectedSteps == 1 && !manager.mBallGameData.HasColorBallSelected())
            {
                manager.mBallGameData.SaveSelectedBall();
            }
            else if (selectedSteps == 2 && manager.mBallGameData.HasColorBallSelected())
            {
                manager.mBallGameData.SaveSelectedBall();
            }
            else if (selectedSteps >= 3)
            {
                if (manager.mBallGameData.GetBallInSelectionByType<ColorBall>(typeof(ColorBall)).Count >= 2)
                    Game.Log("Remove All");
                else if (selectedSteps == 4 || selectedSteps == 5)
                    CreateBombBall();
                else if (selectedSteps >= 8)
                    CreateColorBall();
                else if (selectedSteps >= 6)
                    CreateCrossBall(CrossBallType.BigCross);
                manager.mBallGameData.SaveSelectedBall();
            }
            else
            {
                // For example, two plain balls or an empty chain are dropped.
                manager.mBallGameData.ClearSelect();
            }

            // The box reopens while used steps are at most the total. For example, 20 used of 20
            // still reopens it.
            if (manager.mBallGameData.usedTimesGet <= manager.mBallGameData.TotalTimesGet)
                manager.mBallGameData.CanOpenSelectedBox = true;
        }

        /// <summary>
        /// Maps the touched object to UI space: z is set to 0, it is projected to screen space with
        /// the ball camera, then unprojected with the UI camera. If it lies within menuTouchRadius
        /// of the menu button, or above the score label's y minus topBarTouchOffset, the menu and
        /// top bar fade out so the finger's path stays visible.
        /// </summary>
        void CheckHideMenuByTouch(GameObject touched)
        {
            Vector3 touchedPos = new Vector3(touched.transform.position.x, touched.transform.position.y, 0f);
            Vector3 screenPos = Game.Config.gameBallCamera.WorldToScreenPoint(touchedPos);
            Vector3 uiPos = Game.Config.uiBallCamera.ScreenToWorldPoint(screenPos);
            Vector3 menuPos = mMenuButton.transform.position;
            Vector3 scorePos = mScoreLab.transform.position;
            if (Vector3.Distance(uiPos, menuPos) <= BallGameDefine.menuTouchRadius
                || uiPos.y > scorePos.y - BallGameDefine.topBarTouchOffset)
            {
                ShowOrHideMenuAndTopBar(false);
            }
        }

        /// <summary>
        /// The ball is placed on the selected ball nearest the pointer, or on the pointer itself if
        /// there is none. Unlike the bomb and cross methods, the selection is reordered even when
        /// no nearest ball was found. A colour ball takes no colour.
        /// </summary>
        void CreateColorBall()
        {
            Vector3 prefabPosition = currentGameCamera.ScreenToWorldPoint(Input.mousePosition);
            BallObjectBase nearestBall = manager.mBallGameData.GetNearestSelectedBall(prefabPosition);
            if (nearestBall != null)
                prefabPosition = nearestBall.transform.position;
            manager.mBallGameData.ReSortSelectedBall(nearestBall);

            GameObject createdColorBall = manager.mFactory.CreateColorBall();
            createdColorBall.transform.position = new Vector3(prefabPosition.x, prefabPosition.y, 0f);
            createdColorBall.transform.parent = gameSpawn.transform;
        }

        /// <summary>
        /// A selection without a single colour yields ObjectColor.None, and then no bomb is made.
        /// The caller still saves the selection.
        /// </summary>
        void CreateBombBall()
        {
            ObjectColor createColor = manager.mBallGameData.GetSelectedBallColor();
            if (createColor == ObjectColor.None)
                return;

            Vector3 prefabPosition = currentGameCamera.ScreenToWorldPoint(Input.mousePosition);
            BallObjectBase nearestBall = manager.mBallGameData.GetNearestSelectedBall(prefabPosition);
            if (nearestBall != null)
            {
                prefabPosition = nearestBall.transform.position;
                manager.mBallGameData.ReSortSelectedBall(nearestBall);
            }

            GameObject createdBombBall = manager.mFactory.CreateBombBall(createColor);
            // z is set to 0 so the new ball lies in the balls' plane, and it is parented under the
            // spawner like the other balls.
            createdBombBall.transform.position = new Vector3(prefabPosition.x, prefabPosition.y, 0f);
            createdBombBall.transform.parent = gameSpawn.transform;
        }

        /// <summary>
        /// Same placement as CreateBombBall, with the cross type chosen by the caller.
        /// </summary>
        void CreateCrossBall(CrossBallType type)
        {
            ObjectColor createColor = manager.mBallGameData.GetSelectedBallColor();
            if (createColor == ObjectColor.None)
                return;

            Vector3 prefabPosition = currentGameCamera.ScreenToWorldPoint(Input.mousePosition);
            BallObjectBase nearestBall = manager.mBallGameData.GetNearestSelectedBall(prefabPosition);
            if (nearestBall != null)
            {
                prefabPosition = nearestBall.transform.position;
                manager.mBallGameData.ReSortSelectedBall(nearestBall);
            }

            GameObject createdCrossBall = manager.mFactory.CreateCrossBall(type, createColor);
            createdCrossBall.transform.position = new Vector3(prefabPosition.x, prefabPosition.y, 0f);
            createdCrossBall.transform.parent = gameSpawn.transform;
        }

        /// <summary>
        /// One second after release the menu returns, unless a prop is in use or the menu is
        /// already active. It only counts as hidden once OnBtnTweenAlphaFinished has deactivated
        /// it.
        /// </summary>
        IEnumerator DelayShowMenu()
        {
            yield return new WaitForSeconds(1f);
            if (!manager.mIsUsingProps && mMenuTweenAlpha != null && !mMenuTweenAlpha.gameObject.activeSelf)
                ShowOrHideMenuAndTopBar(true);
        }

        /// <summary>
        /// The menu part applies only when the city's GuideInfo is "-1" or the player's last level
        /// is past this city; for example, cityId 5 with last level 6 qualifies. The top bar always
        /// follows. Showing fades in over 2 seconds, hiding fades out over 0.5 seconds. Guide
        /// levels never show anything through this method.
        /// </summary>
        public void ShowOrHideMenuAndTopBar(bool isShowing)
        {
            int cityId = manager.mBallGameData.cityIdGet;
            if (isShowing)
            {
                if (manager.mIsGuideLevel)
                    return;

                if (DataTable.GetFubenCityByID(cityId).GuideInfo == "-1" || LevelDataManager.GetLastLevel() > cityId)
                {
                    // Objects are activated first because a tween only runs on an active object.
                    if (!mMenuTweenAlpha.gameObject.activeSelf)
                        mMenuTweenAlpha.gameObject.SetActive(true);
                    if (!mMenuButton.activeSelf)
                        mMenuButton.SetActive(true);
                    mMenuTweenAlpha.enabled = true;
                    mMenuTweenAlpha.duration = 2f;
                    mMenuTweenAlpha.PlayForward();
                }

                mTopBarTweenAlpha.gameObject.SetActive(true);
                mTopBarTweenAlpha.enabled = true;
                mTopBarTweenAlpha.duration = 2f;
                mTopBarTweenAlpha.PlayForward();
            }
            else
            {
                if (DataTable.GetFubenCityByID(cityId).GuideInfo == "-1" || LevelDataManager.GetLastLevel() > cityId)
                {
                    if (!mMenuTweenAlpha.gameObject.activeSelf)
                        mMenuTweenAlpha.gameObject.SetActive(true);
                    if (!mMenuButton.activeSelf)
                        mMenuButton.SetActive(true);
                    mMenuTweenAlpha.enabled = true;
                    mMenuTweenAlpha.duration = 0.5f;
                    mMenuTweenAlpha.PlayReverse();
                }

                if (!mTopBarTweenAlpha.gameObject.activeSelf)
                    mTopBarTweenAlpha.gameObject.SetActive(true);
                mTopBarTweenAlpha.enabled = true;
                mTopBarTweenAlpha.duration = 0.5f;
                mTopBarTweenAlpha.PlayReverse();
            }
        }

        /// <summary>
        /// The first parameter must be a boxed int, or the cast throws. Unity's overloaded null
        /// check stops a destroyed window from starting the coroutine.
        /// </summary>
        void OnBallGameResultWait(EventDefine eventId, object[] paramObjs)
        {
            if (paramObjs.Length < 1)
            {
                Game.LogError("Result Error");
                return;
            }

            BallGameStatus gameState = (BallGameStatus)(int)paramObjs[0];
            if (this != null && gameObject != null)
            {
                StartCoroutine(OnBallResultCoroutine(gameState));
            }
        }

        /// <summary>
        /// Waits 0.75 seconds, then hands the status, whatever it is, to the manager.
        /// </summary>
        IEnumerator OnBallResultCoroutine(BallGameStatus _state)
        {
            yield return new WaitForSeconds(0.75f);
            manager.OnGameSuccess(_state);
        }

        /// <summary>
        /// Remaining steps are total minus used. The last-step label always gets the new value. The
        /// main counter's text is set directly only while it is hidden; while visible,
        /// OnTimeTweenScaleFinished steps it down one pulse at a time.
        /// </summary>
        public void TimesUpdate(EventDefine id, object[] pObjs)
        {
            int remainSteps = manager.mBallGameData.TotalTimesGet - manager.mBallGameData.usedTimesGet;
            if (mCurrentStep == null)
                return;

            mLastStepLab.text = remainSteps.ToString();
            if (!mCurrentStep.gameObject.activeSelf)
                mCurrentStep.text = remainSteps.ToString();

            // Last five steps
            if (remainSteps == 5 && !manager.mIsGameEnding)
            {
                mCurrentStep.gameObject.SetActive(false);
                mLastStepLab.gameObject.SetActive(true);
                if (manager.mBallGameData.TotalTimesGet <= 5)
                    return;
                if (mStepEffectRoot.transform.childCount != 0)
                    return;

                manager.mBallGameData.ClearSelect();
                mFiveTimesLab.SetActive(true);
                mFiveTimesText.text = Game.Globalization.GetWord(LanguageIDDefine.LastFiveStep);

                // The banner tweens keep their x values but take the label's current y and z. The
                // tween that starts off-screen, below x -900, is the entering one;
                // OnFiveStepGoOutFinished parks the label at x -1000 to match.
                TweenPosition[] tweens = mFiveTimesLab.GetComponents<TweenPosition>();
                for (int i = 0; i < tweens.Length; i++)
                {
                    tweens[i].from = new Vector3(tweens[i].from.x, mFiveTimesLab.transform.localPosition.y, mFiveTimesLab.transform.localPosition.z);
                    tweens[i].to = new Vector3(tweens[i].to.x, mFiveTimesLab.transform.localPosition.y, mFiveTimesLab.transform.localPosition.z);
                }

                if (tweens[0].from.x < -900f)
                {
                    tweens[0].enabled = true;
                    tweens[0].ResetToBeginning();
                    tweens[0].PlayForward();
                }
                else if (tweens[1].from.x < -900f)
                {
                    tweens[1].enabled = true;
                    tweens[1].ResetToBeginning();
                    tweens[1].PlayForward();
                }

                // The effect must be named after EffectType.AddFiveEffect, because the cleanup
                // below finds it by that name.
                GameObject effect = manager.mFactory.CreateEffect(EffectType.AddFiveEffect);
                effect.transform.parent = mPropsButtons[5].transform;
                effect.transform.localPosition = Vector3.zero;
                effect.transform.localScale = Vector3.one;
                return;
            }

            // When the game ends with steps left, the main counter returns and pulses, and the
            // menu is hidden.
            if (manager.mIsGameEnding && remainSteps > 0)
            {
                mCurrentStep.gameObject.SetActive(true);
                mLastStepLab.gameObject.SetActive(false);
                mCurrentStep.GetComponent<TweenScale>().enabled = true;
                mMenuButton.SetActive(false);
            }

            // Steps back above five, for example after bought extra steps, undo the warning.
            // DestroyImmediate removes the effect at once, so a FindChild in the same frame will
            // not see it.
            if (remainSteps > 5)
            {
                Transform oldEffect = mPropsButtons[5].transform.FindChild(EffectType.AddFiveEffect.ToString());
                if (oldEffect != null)
                    DestroyImmediate(oldEffect.gameObject);
                mCurrentStep.gameObject.SetActive(true);
                mLastStepLab.gameObject.SetActive(false);
                mCurrentStep.GetComponent<TweenScale>().enabled = true;
            }
            else if (remainSteps == 0)
            {
                TweenScale stepScale = mCurrentStep.GetComponent<TweenScale>();
                if (stepScale != null)
                {
                    stepScale.enabled = false;
                    mCurrentStep.transform.localScale = Vector3.one;
                    stepScale.from = Vector3.one;
                    stepScale.to = new Vector3(1.5f, 1.5f, 1f);
                    stepScale.ResetToBeginning();
                    stepScale.enabled = true;
                    stepScale.PlayForward();
                }
                mLastStepLab.gameObject.SetActive(false);
                mMenuButton.SetActive(false);
            }

            // After every update that is not the five-step case, ordinary balls are fired and,
            // after a delay, the out-of-steps special-ball check runs.
            if (this != null)
            {
                StartCoroutine(FireGeneralBallsDelay());
                StartCoroutine(CheckSpecialBallDelay());
            }
        }

        /// <summary>
        /// The banner holds for one second after entering, then exits.
        /// </summary>
        public void OnFiveStepGoInFinished()
        {
            StartCoroutine(OnFiveStepGoInFinishedCoroutine());
        }

        IEnumerator OnFiveStepGoInFinishedCoroutine()
        {
            yield return new WaitForSeconds(1f);
            TweenPosition[] tweens = mFiveTimesLab.GetComponents<TweenPosition>();
            // The exit tween is the one starting at x 0; tweens[1] is checked first.
            if (tweens[1].from.x == 0f)
            {
                tweens[1].enabled = true;
                tweens[1].ResetToBeginning();
                tweens[1].PlayForward();
            }
            else if (tweens[0].from.x == 0f)
            {
                tweens[0].enabled = true;
                tweens[0].ResetToBeginning();
                tweens[0].PlayForward();
            }
        }

        /// <summary>
        /// Resets and disables both tweens and parks the label at x -1000, below the -900 test that
        /// TimesUpdate uses to find the entering tween.
        /// </summary>
        public void OnFiveStepGoOutFinished()
        {
            TweenPosition[] tweens = mFiveTimesLab.GetComponents<TweenPosition>();
            for (int i = 0; i < tweens.Length; i++)
            {
                tweens[i].ResetToBeginning();
                tweens[i].enabled = false;
            }
            mFiveTimesLab.transform.localPosition = new Vector3(-1000f, mFiveTimesLab.transform.localPosition.y, mFiveTimesLab.transform.localPosition.z);
            mFiveTimesLab.SetActive(false);
        }

        /// <summary>
        /// Levels that watch glass balls use a longer delay. Only when steps are used up, and the
        /// game is neither paused nor ending, does the data layer check the remaining special
        /// balls.
        /// </summary>
        IEnumerator CheckSpecialBallDelay()
        {
            float waitTime = BallGameDefine.specialBallCheckDelay;
            if (manager.mBallGameData.fubenManager.IsWatched(typeof(GlassBall)))
                waitTime = BallGameDefine.glassSpecialBallCheckDelay;
            yield return new WaitForSeconds(waitTime);

            int usedSteps = manager.mBallGameData.usedTimesGet;
            if (usedSteps >= manager.mBallGameData.TotalTimesGet && !manager.mIsPause && !manager.mIsGameEnding)
                manager.mBallGameData.NoTimeCheckSpecialBall();
        }

        /// <summary>
        /// Ordinary balls are fired only when no fire ball is saved in the data layer.
        /// </summary>
        IEnumerator FireGeneralBallsDelay()
        {
            yield return new WaitForSeconds(0.3f);
            if (!manager.mBallGameData.CheckHasFireBallSaved())
                manager.mBallGameData.FireGeneralBalls();
        }

        void OnScoreUpdate(EventDefine id, object[] pObjs)
        {
            mScoreLab.text = manager.mBallGameData.fubenManager.GetTotalKilled().ToString() + "/"
                + manager.mBallGameData.fubenManager.GetTotalNeedKill().ToString();
        }

        /// <summary>
        /// Ignored on guide levels, at game end, while paused, in props mode or while the menu is
        /// open. propsType stays 1 if the clicked object is not among the buttons. All prop
        /// colliders are disabled so that no second prop can be chosen; RefreshPropsCount
        /// re-enables the owned ones.
        /// </summary>
        void OnPropsButtonClick(GameObject go)
        {
            if (manager.mIsGuideLevel || manager.mIsGameEnding || manager.mIsPause || manager.mIsUsingProps)
                return;
            if (mMenuMask.activeSelf)
                return;

            int propsType = 1;
            for (int i = 0; i < mPropsButtons.Length; i++)
            {
                if (mPropsButtons[i] == go)
                    propsType = int.Parse(mPropsButtons[i].name);
                mPropsButtons[i].GetComponent<BoxCollider>().enabled = false;
            }
            UseProps((BallGamePropsType)propsType);
        }

        /// <summary>
        /// isPropsJustSelected must be set here, before the mouse-up of this click reaches
        /// OnTouchRelease.
        /// </summary>
        void UseProps(BallGamePropsType props)
        {
            isPropsJustSelected = true;
            ShowOrHideMenuAndTopBar(false);
            mPropsBar.SetActive(false);
            usingPropsType = props;
            manager.mPropsManager.OnGameUseProps(props);
        }

        /// <summary>
        /// RefreshPropsCount re-enables the buttons and, if the prop just used has run out, offers
        /// the gift bag.
        /// </summary>
        public void QuitPropsMode()
        {
            ShowOrHideMenuAndTopBar(true);
            mPropsBar.SetActive(true);
            RefreshPropsCount(EventDefine.BallGameRefreshPropsCount, null);
        }

        /// <summary>
        /// For each button, it parses the prop type from the name and shows either the count or the
        /// buy option.
        /// </summary>
        public void RefreshPropsCount(EventDefine eventId, object[] paramObjs)
        {
            for (int i = 0; i < mPropsButtons.Length; i++)
            {
                if (mPropsButtons[i] == null)
                    continue;

                BallGamePropsType propsType = (BallGamePropsType)int.Parse(mPropsButtons[i].name);
                int count = Game.DataPool.GetPropsCountByType(propsType);
                if (count > 0)
                {
                    if (mPropsCountPresents[i] != null)
                        mPropsCountPresents[i].SetActive(false);
                    if (mPropsCountLables[i] != null)
                    {
                        mPropsCountLables[i].gameObject.SetActive(true);
                        mPropsCountLables[i].text = count.ToString();
                    }
                    // In the props guide, the colliders stay disabled even for owned props.
                    if (!(manager.mIsGuideLevel && manager.mGuideManager.IsPropsGuideMode()))
                        mPropsButtons[i].GetComponent<BoxCollider>().enabled = true;
                }
                else
                {
                    if (mPropsCountLables[i] != null)
                        mPropsCountLables[i].gameObject.SetActive(false);
                    if (mPropsCountPresents[i] != null)
                        mPropsCountPresents[i].SetActive(true);
                    mPropsButtons[i].GetComponent<BoxCollider>().enabled = false;

                    // The props just used ran out: offer the gift bag
                    if (manager.mBallGameData.cityIdGet > 10 && propsType == usingPropsType)
                    {
                        Game.UI.CloseWidget();
                        GiftBagWidget giftBag = Game.UI.ShowWidget(UINames.GiftBagWidget, false) as GiftBagWidget;
                        giftBag.InitDaoJuGiftBag(usingPropsType);
                        usingPropsType = BallGamePropsType.None;
                    }
                }
            }
            usingPropsType = BallGamePropsType.None;
        }

        /// <summary>
        /// Same blocking rules as OnPropsButtonClick. The buy object's parent name is parsed as a
        /// shop item. If diamonds are below the item's price, a buy confirmation opens under
        /// mBuyConfirmParent. Otherwise the popup mask and the prop shop open under the widget
        /// root.
        /// </summary>
        void OnPropsBuyClick(GameObject go)
        {
            if (manager.mIsGuideLevel || manager.mIsGameEnding || manager.mIsPause || manager.mIsUsingProps)
                return;
            if (mMenuMask.activeSelf)
                return;

            int type = int.Parse(go.transform.parent.name);
            if (Game.DataPool.DiamondCount < DataPool.GetShopTab((BallGameDefine.ShopTabItem)type).price_diamond)
            {
                GameObject buyConfirm = Game.UI.ShowUIItem(UINames.BuyConfirm);
                buyConfirm.transform.parent = mBuyConfirmParent;
                buyConfirm.transform.localPosition = Vector3.zero;
                buyConfirm.transform.localScale = Vector3.one;
                buyConfirm.GetComponent<BuyConfirm>().Init((BallGameDefine.ShopTabItem)type);
                return;
            }

            Game.Config.PopupMask.SetActive(true);
            GameObject propShopBox = Game.UI.ShowUIItem(UINames.PropShopBox);
            propShopBox.transform.parent = Game.Config._Widgets;
            propShopBox.transform.localPosition = Vector3.zero;
            propShopBox.transform.localScale = Vector3.one;
            propShopBox.GetComponent<PropShopBox>().Init(type);
        }

        /// <summary>
        /// Two-phase pulse. When a grow from 1 ends, the text moves down one, or jumps straight to
        /// the real value if the shown value is already at or below it. The tween is then flipped
        /// to shrink. When a shrink ends, it is flipped back to a grow and replayed only while the
        /// shown value is still above the real one. For example, shown 12 with 10 left gives 11,
        /// then 10, then stops. Shown 3 with 8 left jumps to 8.
        /// </summary>
        public void OnTimeTweenScaleFinished(GameObject go)
        {
            TweenScale stepScale = go.GetComponent<TweenScale>();
            stepScale.enabled = false;
            int shownSteps = int.Parse(mCurrentStep.text);
            int remainSteps = manager.mBallGameData.TotalTimesGet - manager.mBallGameData.usedTimesGet;
            if (stepScale.from.x == 1f)
            {
                int nextSteps = shownSteps - 1;
                if (shownSteps <= remainSteps)
                    nextSteps = remainSteps;
                mCurrentStep.text = nextSteps.ToString();
                stepScale.from = stepScale.to;
                stepScale.to = Vector3.one;
                stepScale.ResetToBeginning();
                stepScale.enabled = true;
                stepScale.PlayForward();
            }
            else
            {
                stepScale.to = stepScale.from;
                stepScale.from = Vector3.one;
                stepScale.ResetToBeginning();
                if (shownSteps > remainSteps)
                {
                    stepScale.enabled = true;
                    stepScale.PlayForward();
                }
            }
        }

        /// <summary>
        /// Public so the handlers can be removed before the object is destroyed; it mirrors the
        /// four registrations in Start.
        /// </summary>
        public void UnregisterEvents()
        {
            Game.EventMgr.UnregisterEventHandler(EventDefine.BallGameTimesUpdated, TimesUpdate);
            Game.EventMgr.UnregisterEventHandler(EventDefine.BallGameScoreChanged, OnScoreUpdate);
            Game.EventMgr.UnregisterEventHandler(EventDefine.BallGameResultWait, OnBallGameResultWait);
            Game.EventMgr.UnregisterEventHandler(EventDefine.BallGameRefreshPropsCount, RefreshPropsCount);
        }

        public void OnDestroy()
        {
            UnregisterEvents();
        }
    }
}
