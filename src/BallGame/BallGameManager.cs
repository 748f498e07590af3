/*
 * Runs one level of the ball game through a single lazily created manager. InitGame takes a life,
 * loads the level data and decides whether the guide runs. It then builds the level either through
 * OnSceneLoadingComplete and SetUpGame, or, on a retry, through GameReset, which clears spawned
 * objects and rebuilds. SetUpGame fits the background to the map, places barriers and blocks from
 * the level data, opens the game window and starts the guide or ball spawning. The ending paths
 * (GameQuitWithStatus, OnPauseConfirm, OnGameSuccess) write the shared mResult, and the quitting
 * paths tear the level down through Destroy before showing the map window.
 */
using UnityEngine;
using System.Collections.Generic;
using Framework.Data;
using Framework.Event;

namespace BallGame
{
    /// <summary>
    /// 游戏管理类，用于管理整个计算赢球的游戏过程
    /// 单例类, 不继承MonoBeHaviour
    /// </summary>
    public class BallGameManager
    {
        //唯一性实例管理类
        static BallGameManager mInstance = null;
        /// <summary>
        /// Guards the second null check in Instance so that two threads cannot each create a
        /// manager.
        /// </summary>
        static object SingleTonLock = new object();  //线程锁
        /// <summary>
        /// Recycle pools are created once with the instance and kept across levels. GameReset hands
        /// spawned balls back to mBallRecycle.
        /// </summary>
        public BallRecycle mBallRecycle;
        public EffectRecycle mEffectRecycle;
        public AnimationRecycle mAnimationRecycle;

        /// <summary>
        /// A single result object is reused for every level. Each ending path overwrites Stage,
        /// Score, StarCount and Status before it is read.
        /// </summary>
        public BallGameResult mResult;

        /// <summary>
        /// Created in the Instance getter and read everywhere through the mBallGameData property.
        /// </summary>
        BallGameData mGameData;
        BallGameSceneManager mSceneManager;
        public BallSaveManager mBallSaveManager;
        public BallGameFactory mFactory;
        public BallGameGuideManager mGuideManager;
        public BallGameWindow window;
        public BallGamePropsManager mPropsManager;

        /// <summary>
        /// Set when the win sequence starts and cleared by InitGame. While it is true, every later
        /// GameQuitWithStatus call returns at once.
        /// </summary>
        public bool mIsGameEnding = false;
        public bool mIsGuideLevel = false;
        public bool mIsFirstExitGuide = false;
        /// <summary>
        /// When true, SetUpGame turns the guide off and passes a ball count of 0, so CreateBall
        /// spawns no general balls.
        /// </summary>
        public bool mHasToShowUnlockBallGuide = false;
        public bool mIsUsingProps = false;
        public bool isClick = false;

        bool mPause = false;

        //唯一性实例
        public static BallGameManager Instance
        {
            get
            {
                //如果实例未初始化
                if (mInstance == null)
                {
                    lock (SingleTonLock)
                    {
                        if (mInstance == null)
                        {
                            //创建唯一性实例
                            mInstance = new BallGameManager();
                            mInstance.mBallRecycle = new BallRecycle();
                            mInstance.mEffectRecycle = new EffectRecycle();
                            mInstance.mAnimationRecycle = new AnimationRecycle();
                            mInstance.mGameData = new BallGameData();
                            mInstance.mGameData.fubenManager = new BallGameTypeManager();
                            mInstance.mGameData.savedBalls = new List<BallObjectBase>();
                            mInstance.mGameData.savedBarriers = new List<BarrierBase>();
                            mInstance.mResult = new BallGameResult();
                            mInstance.mFactory = new BallGameFactory();
                            mInstance.mGuideManager = new BallGameGuideManager();
                            mInstance.mPropsManager = new BallGamePropsManager();
                        }
                    }
                }
                return mInstance;
            }
        }
        public BallGameData mBallGameData
        {
            get
            {
                return Instance.mGameData;
            }
        }
        public BallGameSceneManager mBallGameSceneManager
        {
            get
            {
                if (mSceneManager == null)
                {
                    // Looks up the object tagged BallGameSceneRoot on first use and caches it
                    // until the setter replaces it.
                    mSceneManager = GameObject.FindGameObjectWithTag("BallGameSceneRoot").GetComponent<BallGameSceneManager>();
                }
                return mSceneManager;
            }
            set
            {
                mSceneManager = value;
            }
        }
        public BallSaveManager mSaveManager
        {
            get
            {
                if (mBallSaveManager == null)
                {
                    // Uses the same tagged root object. The component is cached in the public
                    // mBallSaveManager field, so the field and this property share one value.
                    mBallSaveManager = GameObject.FindGameObjectWithTag("BallGameSceneRoot").GetComponent<BallSaveManager>();
                }
                return mBallSaveManager;
            }
            set
            {
                mBallSaveManager = value;
            }
        }

        public bool mIsPause
        {
            get
            {
                return mPause;
            }
            // The setter is private, so only this class's own methods pause or resume the game.
            private set
            {
                mPause = value;
            }
        }

        #region 游戏生命周期方法
        /// <summary>
        /// 初始化游戏 -> SceneLoadComplete -> SetUpGame -> DestoryGame
        /// </summary>
        public void InitGame(int mStageIndex, bool isAutoInit = false)
        {
            Game.DataPool.m_LevelDataManager.levelFlag = false;
            //打点数据 - 进入关卡
            AnalyticsManager.Instance.RecordLevelBegin(mStageIndex.ToString());
            //扣除 当日闯关票
            Game.DataPool.m_nTrialSpaceLevel += 1;
            // RetryHandler calls InitGame again, so every retry also adds to m_nTrialSpaceLevel
            // and takes another life.
            Game.DataPool.m_LifeMng.SubLife(1);

            // Must run before OnSceneLoadingComplete or GameReset, because both read cityIdGet and
            // the barrier and block maps from this data.
            mBallGameData.Init(mStageIndex);
            mIsPause = false;
            mIsGameEnding = false;
            mIsFirstExitGuide = false;

            // A BallNewPlayer of "-1" or a retry turns the guide off. Otherwise the guide turns on only
            // for the last level or beyond, and stays off for an earlier level.
            if (DataTable.GetFubenCityByID(mStageIndex).BallNewPlayer == "-1" || isAutoInit)
            {
                mIsGuideLevel = false;
            }
            else if (mStageIndex >= LevelDataManager.GetLastLevel())
            {
                mIsGuideLevel = true;
            }
            else
            {
                mIsGuideLevel = false;
            }

            // A retry reuses the loaded scene and window through GameReset. A first entry goes
            // through the full scene setup.
            if (isAutoInit)
            {
                GameReset();
            }
            else
            {
                OnSceneLoadingComplete();
            }
        }
        /// <summary>
        /// 加载游戏场景完成事件
        /// </summary>
        public void OnSceneLoadingComplete()
        {
            if (mBallGameSceneManager == null)
            {
                mBallGameSceneManager = GameObject.FindGameObjectWithTag("BallGameSceneRoot").GetComponent<BallGameSceneManager>();
            }
            // Clearing the window makes the next SetUpGame open a new GameWindow.
            window = null;
            // Sets up the walls from the level's GravityType before the level is built, so the
            // wallType read later by GameQuitWithStatus matches this level.
            Game.Config.ballGameWallManager.Init((BallGameWallType)DataTable.GetFubenCityByID(mBallGameData.cityIdGet).GravityType);
            SetUpGame();
        }
        /// <summary>
        /// 初始化游戏
        /// </summary>
        void SetUpGame(bool isReset = false)
        {
            float scaleWidth = 0, scaleHeight = 0;
            Vector3 mapRootPos;
            List<BarrierDataMap> mBarrierDataMaps;
            List<BlockDataMap> mBlockDataMaps;

            Game.Audio.PlayMusic(BallGameDefine.SoundName.Music_Game.ToString(), 1,
                BallGameDefine.Music_SoundScale);
            // Resets the factory counters before any object of the new level is created.
            mFactory.ResetTotalCount();

            GameObject gameBackGround = Game.Config.gameBackGround;
            gameBackGround.SetActive(true);
            UtilityTools.SetSpriteRender(gameBackGround, DataTable.GetFubenCityByID(mBallGameData.cityIdGet).Resource);

            // The two ratios stretch the background so its size matches MapFixWidth by
            // MapFixHeight, whatever the texture size.
            scaleWidth = BallGameDefine.MapFixWidth / gameBackGround.GetComponent<SpriteRenderer>().sprite.texture.width;
            scaleHeight = BallGameDefine.MapFixHeight / gameBackGround.GetComponent<SpriteRenderer>().sprite.texture.height;
            gameBackGround.transform.localScale = new Vector3(scaleWidth, scaleHeight, 1);

            mapRootPos = Game.Config.mMapRoot.transform.localPosition;
            // Puts the background at the map root's x and y with z fixed at 1, so scale and
            // position together cover the map area.
            gameBackGround.transform.localPosition = new Vector3(mapRootPos.x, mapRootPos.y, 1);

            //初始化障碍物
            mBarrierDataMaps = mBallGameData.GetBarrierMap();
            // Barriers are created only when the list is non-empty and a scene manager exists.
            if (mBarrierDataMaps != null)
            {
                if (mBarrierDataMaps.Count > 0 && mBallGameSceneManager != null)
                {
                    CreateBarrier(mBarrierDataMaps);
                }
            }

            mBlockDataMaps = mBallGameData.GetBlockMap();
            if (mBlockDataMaps != null && mBallGameSceneManager != null)
            {
                InitBlocks(mBlockDataMaps);
            }
            mBallGameSceneManager.m_SpawnManager.StopTips();

            Tab_FubenCity gameCityData = DataTable.GetFubenCityByID(mBallGameData.cityIdGet);
            int ballCount = BallGameDefine.InitBallCount;
            if (mHasToShowUnlockBallGuide)
            {
                ballCount = 0;
                mIsGuideLevel = false;
            }

            // On a reset the open window is kept unless there is none. A fresh setup always opens
            // a new one.
            if (!isReset || window == null)
            {
                window = Game.UI.ShowWindow(UINames.GameWindow) as BallGameWindow;
            }
            // GameInit runs on both fresh and reset setups, so the window state is reinitialised
            // every time.
            window.GameInit();

            // On a guide level the guide manager takes over. No initial balls are created and the
            // remaining-ball logic below is skipped. Levels with gravity walls get no initial
            // general balls either.
            if (mIsGuideLevel)
            {
                mGuideManager.Init();
            }
            else if ((BallGameWallType)gameCityData.GravityType != BallGameWallType.GravityWalls)
            {
                CreateBall(ballCount);
            }

            if (!mIsGuideLevel)
            {
                // Receives m_nTrialSpaceLevel after InitGame has already added one to it, so the
                // count includes the current attempt.
                mBallGameSceneManager.m_SpawnManager.CheckRemainBallShowOrHide(gameCityData, Game.DataPool.m_nTrialSpaceLevel);
                mBallGameSceneManager.m_SpawnManager.DropOtherBalls(gameCityData, Game.DataPool.m_nTrialSpaceLevel);
            }

            //开启计时
            mBallGameData.IsPlaying = true;
            if (!mIsGuideLevel)
            {
                mBallGameSceneManager.m_SpawnManager.StartRemainBallCount(true);
            }
        }

        /// <summary>
        /// 退出游戏
        /// </summary>
        public void GameQuit()
        {
            // Pausing first stops game logic while the level is being torn down.
            mIsPause = true;
            Game.Config.gameBackGround.SetActive(false);
            // The remaining-ball counter is stopped before Destroy clears the scene manager.
            mBallGameSceneManager.m_SpawnManager.StopRemainBallCount();
            //退出游戏之后 讲退出游戏状态变完不退出
            mBallGameSceneManager.m_SpawnManager.mReturnToLowerLevel = 0;
            Destroy();
            Game.Audio.PlayMusic(BallGameDefine.SoundName.Music_Background.ToString(), 1,
                BallGameDefine.Music_BackGroundScale);
            Game.Config.ballGameWallManager.mExitGuideObj.SetActive(false);
            Game.Config.ballGameWallManager.mSecondExitGuideObj.SetActive(false);
            Game.Config.ballGameWallManager.mThirdExitGuideObj.SetActive(false);

            // Once the exit guide has been shown three or more times, an encoded value is stored
            // under SECOND_GUIDE and the counter key is removed.
            if (PlayerPrefs.HasKey(PlayerPrefsKeys.EXIT_GUIDE_HAS_SHOW) &&
                PlayerPrefs.GetInt(PlayerPrefsKeys.EXIT_GUIDE_HAS_SHOW) >= 3)
            {
                PlayerPrefs.SetString(PlayerPrefsKeys.SECOND_GUIDE, StringMyEncode.encode("WML"));
                PlayerPrefs.DeleteKey(PlayerPrefsKeys.EXIT_GUIDE_HAS_SHOW);
            }
            // GAME_RESULT is overwritten only when the key already exists. It is never created
            // here.
            if (PlayerPrefs.HasKey(PlayerPrefsKeys.GAME_RESULT))
            {
                PlayerPrefs.SetString(PlayerPrefsKeys.GAME_RESULT, StringMyEncode.encode("WD"));
            }
            Game.UI.ShowWindow(UINames.MapWindow);
        }
        /// <summary>
        /// 暂停确认：确认则放弃本关并退出，否则继续游戏
        /// </summary>
        public void OnPauseConfirm(bool isYes)
        {
            // Declining simply resumes play and leaves mResult untouched.
            if (!isYes)
            {
                mIsPause = false;
                return;
            }
            mResult.Stage = mBallGameData.cityIdGet;
            // A StarCount of -1 marks a level ended without stars, the same value the failure
            // statuses use.
            mResult.StarCount = -1;
            mResult.Score = mBallGameData.fubenManager.LevelScore;
            mResult.Status = BallGameStatus.GiveUp;
            GameQuit();
        }

        /// <summary>
        /// 退出游戏（并考虑游戏结果）
        /// </summary>
        public void GameQuitWithStatus(BallGameStatus type)
        {
            if (mIsGameEnding)
            {
                return;
            }
            // While paused, only a GameWin call gets through, and only if the stored status is not
            // already GameWin. For example, after NoTimes pauses the game, a later GameWin
            // proceeds, but a second GameWin is ignored.
            if (mIsPause && (mResult.Status == BallGameStatus.GameWin || type != BallGameStatus.GameWin))
            {
                return;
            }

            Game.Log("BallGame Quit With Status : " + type.ToString());
            mIsPause = true;
            mResult.Stage = mBallGameData.cityIdGet;
            mResult.Score = mBallGameData.fubenManager.LevelScore;
            // Stars come from fubenManager by default. The failure cases below overwrite them with
            // -1.
            mResult.StarCount = mBallGameData.fubenManager.StarLevel;
            mResult.Status = type;

            switch (type)
            {
                // UnKnown quits straight away with no stars.
                case BallGameStatus.UnKnown:
                    mResult.StarCount = -1;
                    GameQuit();
                    break;
                // Mutes the game music, plays the lose sound and shows the fail box. The game
                // stays paused until OnBuyTimes or a quit.
                case BallGameStatus.NoTimes:
                    Game.Audio.PlayMusic(BallGameDefine.SoundName.Music_Game.ToString(), 1, 0);
                    Game.Audio.PlaySound(BallGameDefine.SoundName.Sound_Ball_Lose);
                    mResult.StarCount = -1;
                    mBallGameSceneManager.ShowGameFailBox();
                    break;
                case BallGameStatus.GiveUp:
                    GameQuit();
                    break;
                // Same as NoTimes but without the sound changes.
                case BallGameStatus.TimeBallFailure:
                    mResult.StarCount = -1;
                    mBallGameSceneManager.ShowGameFailBox();
                    break;
                case BallGameStatus.GameWin:
                    window.OnFiveStepGoOutFinished();
                    // Manual balls count as left only while fewer than TotalTimesGet
                    // have been used and the ending sequence has not started. mIsGameEnding is
                    // always false here, because the method returns earlier when it is set.
                    bool hasManualBallLeft = mBallGameData.usedTimesGet < mBallGameData.TotalTimesGet && !mIsGameEnding;
                    // If no manual shots and no special balls are left, nothing more can play out.
                    // The result event is fired with the status and the game stays paused.
                    if (!hasManualBallLeft && mBallGameData.GetSpecialBallList().Count <= 0)
                    {
                        Game.EventMgr.Fire(EventDefine.BallGameResultWait, type);
                        break;
                    }
                    // Outside gravity-wall levels, gravity is set to BallGravity on the y axis so
                    // that the remaining balls fall during the ending sequence.
                    if (Game.Config.ballGameWallManager.wallType != BallGameWallType.GravityWalls)
                    {
                        Physics.gravity = new Vector3(0, BallGameDefine.BallGravity, 0);
                    }
                    // Marks the ending as started, which blocks further status calls, and unpauses
                    // so the auto-save sequence can run.
                    mIsGameEnding = true;
                    mIsPause = false;
                    mBallGameSceneManager.AutoSave(type);
                    break;
                default:
                    GameQuit();
                    break;
            }
        }

        /// <summary>
        /// 购买次数
        /// </summary>
        public void OnBuyTimes()
        {
            // Resumes play and replaces the recorded failure status with UnKnown. A later paused
            // GameWin call can then pass the check in GameQuitWithStatus.
            mIsPause = false;
            mResult.Status = BallGameStatus.UnKnown;
        }

        /// <summary>
        /// 游戏成功
        /// </summary>
        public void OnGameSuccess(BallGameStatus st)
        {
            // Fills mResult and shows the success box. It does not quit or destroy the level.
            mResult.Stage = mBallGameData.cityIdGet;
            mResult.StarCount = mBallGameData.fubenManager.StarLevel;
            mResult.Score = mBallGameData.fubenManager.LevelScore;
            mResult.Status = st;
            mBallGameSceneManager.ShowGameSuccessBox(mResult);
        }

        /// <summary>
        /// 再来一次
        /// </summary>
        public void RetryHandler()
        {
            // The stage id is read before Destroy, which also calls mBallGameData.Destroy.
            int index = mBallGameData.cityIdGet;
            Destroy();
            // Passing true turns the guide off and rebuilds through GameReset instead of a full
            // scene setup.
            InitGame(index, true);
        }
        /// <summary>
        /// 红包打开点击
        /// </summary>
        void OnRedEnvelopeClicked()
        {
            mIsPause = false;
        }
        /// <summary>
        /// 显示退出游戏确认对话框
        /// </summary>
        public void ShowQuitConfirm()
        {
            // Only forwards to the scene manager, which owns the dialog.
            mBallGameSceneManager.ShowQuitConfirm();
        }
        /// <summary>
        /// 退出当前场景
        /// </summary>
        public void QuitAndLoseLife()
        {
            // Calls GameQuit only. The life for the level was already taken when InitGame ran.
            GameQuit();
        }
        /// <summary>
        /// 游戏暂停
        /// </summary>
        public void GamePause()
        {
            mIsPause = true;
        }

        public void GameIsExit()
        {
            mIsPause = true;
        }

        /// <summary>
        /// 游戏重置
        /// </summary>
        public void GameReset()
        {
            //销毁球
            int i = mBallGameSceneManager.m_SpawnManager.transform.childCount - 1;
            // Walks the children from last to first, so the indices stay valid if recycling
            // detaches a child.
            while (i >= 0)
            {
                mBallRecycle.RecycleBall(mBallGameSceneManager.m_SpawnManager.transform.GetChild(i).gameObject);
                i--;
            }
            Transform mapRoot = mBallGameSceneManager.goMapRoot.transform;
            i = mapRoot.childCount - 1;
            while (i >= 0)
            {
                // DestroyImmediate removes the blocks before SetUpGame rebuilds under the same
                // root. Counting down keeps each index valid as children disappear.
                Object.DestroyImmediate(mapRoot.GetChild(i).gameObject);
                i--;
            }
            // Passing true keeps the existing game window instead of opening another.
            SetUpGame(true);
        }

        /// <summary>
        /// 确认时退出应用，并取消暂停
        /// </summary>
        /// <param name="isYes">是否确认</param>
        private void RedEnvelop(bool isYes)
        {
            if (isYes)
            {
                Application.Quit();
            }
            mIsPause = false;
        }
        /// <summary>
        /// 创建障碍物
        /// </summary>
        void CreateBarrier(List<BarrierDataMap> BarrierDataListXml)
        {

            // The counter is incremented before naming, so barriers are named "1", "2", … in list
            // order.
            int count = 0;
            foreach (BarrierDataMap barXml in BarrierDataListXml)
            {
                count++;
                GameObject barrier = mFactory.CreateBarrier(barXml.BarrierIcon);
                barrier.name = count.ToString();
                barrier.transform.parent = Game.Config.mBarrier;
                barrier.transform.localPosition = new Vector3(barXml.PosX,
                    barXml.PosY, barXml.PosZ);
                barrier.transform.localScale = Vector3.one;
                // Sets the world rotation about z to FloatReserve degrees. Position and scale are
                // local to mBarrier.
                barrier.transform.eulerAngles = new Vector3(0, 0, barXml.FloatReserve);
            }
        }
        /// <summary>
        /// 创建地图中的方块
        /// </summary>
        void InitBlocks(List<BlockDataMap> BlockDataListXml)
        {
            foreach (BlockDataMap blockXml in BlockDataListXml)
            {
                // PosX and PosY are truncated to ints and treated as grid coordinates, which
                // GetBlockPos turns into a local position.
                Vector3 blockPos = mBallGameSceneManager.GetBlockPos((int)blockXml.PosX,
                    (int)blockXml.PosY);
                GameObject block;
                // The Direct field means something different for each type: ice type, colour or
                // ice-ball type. For time balls it is a separate parameter, and ExtraParam gives
                // the colour.
                switch (blockXml.ObjType)
                {
                    case BallMapObjType.Ice:
                        block = mFactory.CreateIce((IceType)blockXml.Direct);
                        break;
                    case BallMapObjType.Jelly:
                        block = mFactory.CreateJelly((ObjectColor)blockXml.Direct);
                        break;
                    case BallMapObjType.IceBall:
                        block = mFactory.CreateIceBall((IceBallType)blockXml.Direct);
                        break;
                    case BallMapObjType.FireBlock:
                        block = mFactory.CreateFireBlock();
                        break;
                    case BallMapObjType.FireBall:
                        block = mFactory.CreateFireBall();
                        break;
                    case BallMapObjType.GlassBall:
                        block = mFactory.CreateGlassBall();
                        break;
                    case BallMapObjType.TimeBall:
                        block = mFactory.CreateTimeBall(blockXml.Direct, (ObjectColor)blockXml.ExtraParam);
                        break;
                    case BallMapObjType.GeneralBall:
                        block = mFactory.CreateGeneralBall((ObjectColor)blockXml.Direct);
                        break;
                    default:
                        {
                            // An unknown type logs and returns, so the remaining blocks in the
                            // list are not created. Blocks created before it stay in place.
                            Game.LogError("Init Block Error");
                            return;
                        }
                }
                // Parenting to the map root first makes blockPos apply in map-root space.
                block.transform.parent = mBallGameSceneManager.goMapRoot.transform;
                block.transform.localPosition = blockPos;
                block.transform.localScale = Vector3.one;
                if (blockXml.ObjType == BallMapObjType.IceBall || blockXml.ObjType == BallMapObjType.FireBall ||
                    blockXml.ObjType == BallMapObjType.GlassBall || blockXml.ObjType == BallMapObjType.TimeBall ||
                    blockXml.ObjType == BallMapObjType.GeneralBall)
                {
                    // Assigning transform.parent keeps the world position, so the map-root
                    // placement carries over into spawn-manager space. The next line then sets z
                    // to 0 and keeps x and y.
                    block.transform.parent = mBallGameSceneManager.m_SpawnManager.transform;
                    block.transform.localPosition = Vector3.Scale(block.transform.localPosition, new Vector3(1, 1, 0));
                }
            }
        }

        void CreateBall(int ballCount)
        {
            // A count of zero or less only logs an error and spawns nothing.
            if (ballCount <= 0)
            {
                Game.LogError("Ball Game Create Ball Count <= 0");
                return;
            }

            mBallGameSceneManager.m_SpawnManager.SpawnBallsByType(BallType.General, ballCount, null);

        }

        void ResetGlassCount()
        {
            // Glass balls are topped up only when none are in the spawn area; the count spawned is
            // GlassBallCount.
            List<GlassBall> glassBalls = mBallGameData.GetBallInSpawnByType<GlassBall>(typeof(GlassBall));
            if (glassBalls.Count > 0)
                return;
            mBallGameSceneManager.m_SpawnManager.SpawnBallsByType(BallType.Glass, mBallGameData.GlassBallCount, null);
        }

        // 用于将 此关卡信息保存
        public void SaveSuccessInfor(BallGameResult mResult)
        {
            // Stores the result's star count for its stage in the level data.
            Game.DataPool.m_LevelDataManager.UpdateLevelStarByIndex(mResult.Stage, mResult.StarCount);
        }
        /// <summary>
        /// 注销游戏
        /// 游戏主界面初始化需要
        /// </summary>
        public void Destroy()
        {
            // Tears down in this order: save manager, level data, scene manager, then the loose
            // balls and barriers.
            mSaveManager.Destroy();
            mBallGameData.Destroy();
            mBallGameSceneManager.Destroy();

            Transform ballGroup = Game.Config.ballGroupTransform;
            // Always takes child 0. DestroyImmediate removes it at once, so childCount drops on
            // every pass and the loop ends.
            while (ballGroup.childCount > 0)
            {
                Object.DestroyImmediate(ballGroup.GetChild(0).gameObject);
            }

            // Barriers are destroyed from the last index down, so the remaining indices stay
            // valid.
            int i = Game.Config.mBarrier.childCount - 1;

            while (i >= 0)
            {
                Transform barrier = Game.Config.mBarrier.GetChild(i);
                Object.DestroyImmediate(barrier.gameObject);
                i--;
            }

        }
        #endregion

    }
}
