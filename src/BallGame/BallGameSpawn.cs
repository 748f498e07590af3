/*
 * Keeps a pool of game balls as children of this transform: it spawns each kind of ball one at a
 * time at a spawn point, tops general balls back up on a timer, returns stray balls to the top,
 * and drops special balls when the level allows them. Every batch goes through SpawnBallsByType,
 * which sets the shared PendingSpawnCount; each spawn coroutine counts it down and then calls
 * ShowTips, and the refill, drop and hint coroutines wait while it is positive. For tutorial
 * levels it lays out guide balls from the guide table, checks their spacing, and highlights balls
 * or a prop button for each guide step, reporting back to the guide manager. The hint loop looks
 * for three same-coloured landed balls, then for balls around a jelly, then for special balls, and
 * if it finds none it replaces the general balls. Destroy stops the coroutines and removes every
 * child.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BallGame
{
    /// <summary>
    /// Spawns, refills and tidies the balls kept as children of this transform, and drives the
    /// tutorial highlights and the idle match hints. The counter PendingSpawnCount is the number of balls still
    /// waiting to be spawned, and every spawn coroutine counts it down to zero.
    /// </summary>
    public class BallGameSpawn : MonoBehaviour
    {
        /// <summary>
        /// Callback run once the guide layout has been placed, either at once or after the pink
        /// ball spacing check passes.
        /// </summary>
        public delegate void CreateGuideBallDone();

        /// <summary>
        /// Backing list for GuideBalls; it is created on first read, so callers never see null.
        /// </summary>
        List<BallObjectBase> mBallGuideList;
        CreateGuideBallDone mOnCreateGuideBallDone;
        /// <summary>
        /// Guide step number mapped to the ids used in that step. Ids below 100 name guide balls,
        /// larger ids are looked up in the guide table, and a single id of 200 or more marks a prop
        /// step.
        /// </summary>
        Dictionary<int, List<int>> guideCfg;
        /// <summary>
        /// Local position of this transform taken in Awake. Spawners compare it with the wall
        /// manager's spawn position: when they are equal, balls scatter around this point;
        /// otherwise every ball drops from the spawn point.
        /// </summary>
        Vector3 upOffSetPos;
        int ballCount = 0;
        BallGameGuideManager mGuideManager;
        int m_Stage;
        /// <summary>
        /// Kept so that StopCoroutine can stop the running drop coroutine by its enumerator.
        /// </summary>
        IEnumerator mDropOtherBallsProcess;

        /// <summary>
        /// Reset to 0 when the player leaves the level.
        /// </summary>
        public int mReturnToLowerLevel = 0;

        public List<BallObjectBase> GuideBalls
        {
            // Lazily creates the list, so ShowGuideMask can call Clear on it before any guide ball
            // has been added.
            get{ return mBallGuideList?? (mBallGuideList = new List<BallObjectBase>());}
            private set{ mBallGuideList = value;}
        }

        /// <summary>
        /// A value above zero means a batch is still being spawned. SpawnBallsByType refuses to
        /// start a new batch until it returns to zero, and the refill, drop and hint coroutines
        /// wait while it is positive.
        /// </summary>
        public int PendingSpawnCount
        {
            get { return ballCount;}
            set { ballCount = value; }
        }

        void Awake ()
        {
            // Read once here, so any later move of this transform is not seen by the spawners.
            upOffSetPos = this.transform.localPosition;
        }

        BallGameGuideManager GetGuideManager ()
        {
            // Fetched from BallGameManager on first use and cached.
            return mGuideManager ?? (mGuideManager = BallGameManager.Instance.mGuideManager);
        }

        #region Remain Ball

        /// <summary>
        /// Starts the repeating refill loop. Any running loop is stopped first, so at most one copy
        /// runs at a time.
        /// </summary>
        public void StartRemainBallCount (bool isDelay = true)
        {
            StopRemainBallCount ();

            // On gravity walls, a city whose BallDropType is zero or less gets no refill loop.
            if (Game.Config.ballGameWallManager.wallType == BallGameWallType.GravityWalls)
            {
                int maxBallForSpawn = Framework.Data.DataTable.GetFubenCityByID(BallGameManager.Instance.mBallGameData.cityIdGet).BallDropType;

                if (maxBallForSpawn <= 0)
                    return;
            }

            // Started by name so that StopRemainBallCount can stop it with the string overload of
            // StopCoroutine.
            StartCoroutine ("RetainBallCount", isDelay);
        }

        public void StopRemainBallCount ()
        {
            StopCoroutine ("RetainBallCount");
        }

        /// <summary>
        /// Shows or hides the remaining-ball indicator; the game window has none, so nothing
        /// changes here.
        /// </summary>
        public void CheckRemainBallShowOrHide (Framework.Data.Tab_FubenCity city, int usedLevelsToday)
        {
        }

        /// <summary>
        /// One pass of the refill loop. It waits, tops general balls up to InitBallCount, moves
        /// stray balls back into play and then starts itself again through StartRemainBallCount.
        /// Each pass therefore runs after a one-second wait in normal play.
        /// </summary>
        IEnumerator RetainBallCount (bool isDelay)
        {
            // Wait before the pass: 1 second normally, 0.01 seconds while the game is ending, and
            // no wait when isDelay is false.
            float beforeTime = 1f;
            if (BallGameManager.Instance.mIsGameEnding)
                beforeTime = 0.01f;
            if (!isDelay)
                beforeTime = 0f;

            yield return new WaitForSeconds (beforeTime);

            // While a batch is still spawning, the count of general balls would be short, so the
            // pass is skipped and the loop is started again with the default delay.
            if (PendingSpawnCount > 0)
            {
                StartRemainBallCount ();
                yield break;
            }

            // Only general balls count toward the cap, so special balls already in play do not
            // reduce the top-up.
            int count = BallGameManager.Instance.mBallGameData.GetBallInSpawnByType<GeneralBall> (typeof(GeneralBall)).Count;
            int maxCount = BallGameDefine.InitBallCount;

            // On gravity walls the top-up batch is tagged GravityRemainCount, which makes
            // SpawnUnlimitBalls push every new ball downward.
            BallGameDefine.BallSpawnFactor factor = BallGameDefine.BallSpawnFactor.UnKnown;
            if (Game.Config.ballGameWallManager.wallType == BallGameWallType.GravityWalls)
                factor = BallGameDefine.BallSpawnFactor.GravityRemainCount;

            // Boxed as the first argument, and SpawnBallsByType casts it back through int.
            object[] argList = {factor};

            // Tops general balls back up to BallGameDefine.InitBallCount. For example, a cap of 40 with 33
            // present spawns 7.
            if (count < maxCount)
                this.SpawnBallsByType (BallType.General, maxCount - count, argList);

            // Any child that has fallen below BallDestroyHeight, or below BoxBottomOffsetValue while far to either side, is moved
            // back to the top so it stays in play.
            if (Game.Config.ballGameWallManager.wallType != BallGameWallType.GravityWalls)
            {
                // No child is destroyed in this loop, so the count taken here stays valid for
                // every index.
                int childCount = this.transform.childCount;
                Vector3 spawnerPos = Game.Config.ballGameWallManager.GetSpawnPos ();
                bool atSpawner = true;
                // Same spawn mode test as the spawners: a scatter around upOffSetPos, or a drop
                // from the wall manager's spawn point.
                if (upOffSetPos != spawnerPos)
                    atSpawner = false;

                for (int i = 0; i < childCount; i++)
                {
                    Transform child = this.transform.GetChild (i);

                    bool outOfArea = child.localPosition.y <= BallGameDefine.BallDestroyHeight
                        || (child.localPosition.y <= BallGameDefine.BoxBottomOffsetValue && Math.Abs (child.localPosition.x) >= BallGameDefine.BoxSideOffsetValue);

                    if (!outOfArea)
                        continue;

                    Vector3 spawnPos;
                    if (atSpawner)
                        spawnPos = upOffSetPos + new Vector3 (UnityEngine.Random.Range (-5, 5), UnityEngine.Random.Range (-3, 5), 0f);
                    else
                        spawnPos = spawnerPos + new Vector3 (0f, UnityEngine.Random.Range (0, 10), 0f);

                    child.transform.localPosition = spawnPos;
                }
            }

            // Restarting here keeps the loop running until StopRemainBallCount or Destroy stops
            // it.
            StartRemainBallCount ();
        }
        #endregion

        /// <summary>
        /// Tilts the world gravity with the device, and only while the game window is the active
        /// window.
        /// </summary>
        void Update ()
        {
            if (Game.UI.GetActivedWinName () != UINames.GameWindow)
                return;

            if (Game.Config.ballGameWallManager.wallType == BallGameWallType.GravityWalls)
            {
                    // Unity reports Input.acceleration in units of g, so multiplying by 9.81 gives
                    // a gravity vector in metres per second squared that follows the device's
                    // tilt.
                    Physics.gravity = Input.acceleration * 9.81f;
            }
        }

        /// <summary>
        /// Starts a glass ball batch without going through SpawnBallsByType. When another batch is
        /// still pending it logs an error and returns, and the request is not retried.
        /// </summary>
        public void SpawnGlassBall (int count)
        {
            if (this.PendingSpawnCount != 0)
            {
                Game.LogError ("Have Ball Not Init Why Spawn Glass Ball : Count = " + this.PendingSpawnCount);
                return;
            }

            this.PendingSpawnCount = count;
            // A negative count is clamped to 0, so the coroutine's loop does not run.
            if (this.PendingSpawnCount < 0)
                this.PendingSpawnCount = 0;

            StartCoroutine (CreateGlassBalls());
            ShowTips ();
        }

        public void StopDropOtherBalls ()
        {
            if (mDropOtherBallsProcess != null) StopCoroutine (mDropOtherBallsProcess);
        }

        /// <summary>
        /// Schedules a drop of the level's special balls after DropOtherBallsDelay. Any drop
        /// already waiting is cancelled first.
        /// </summary>
        public void DropOtherBalls (Framework.Data.Tab_FubenCity cityDat, int curPool)
        {
            StopDropOtherBalls ();
            StartCoroutine (mDropOtherBallsProcess = DropOtherBallsProcess(cityDat, curPool));
        }

        /// <summary>
        /// Drops the special balls that the city allows, but only if the player is still in the
        /// same city and trial level after the wait. If a batch is still spawning, it schedules a
        /// new copy of itself and waits again.
        /// </summary>
        IEnumerator DropOtherBallsProcess (Framework.Data.Tab_FubenCity cityDat, int curPool)
        {
            yield return new WaitForSeconds (BallGameDefine.DropOtherBallsDelay);

            // Compares against the city row for the current city id, so a drop that was requested
            // in a previous city is dropped silently.
            if (cityDat != Framework.Data.DataTable.GetFubenCityByID (BallGameManager.Instance.mBallGameData.cityIdGet))
                yield break;

            if (curPool != Game.DataPool.m_nTrialSpaceLevel)
                yield break;

            if (PendingSpawnCount > 0)
            {
                StopCoroutine (DropOtherBallsProcess (cityDat, curPool));
                StartCoroutine (mDropOtherBallsProcess = DropOtherBallsProcess (cityDat, curPool));
                yield break;
            }

            BallGameData data = BallGameManager.Instance.mBallGameData;

            // Fire balls are spawned in FireBallCount each time, whether or not some are already
            // in play.
            if (cityDat.IsHaveDropFireBall > 0)
                SpawnBallsByType (BallType.FireBall, data.FireBallCount, null);

            // Ice, time and glass balls are added only when none of that type is left in the spawn
            // area. Each call below starts its own batch, and because the previous batch is still
            // pending, SpawnBallsByType puts the later ones on a short random retry.
            if (cityDat.IsHaveDropIceBall > 0 && data.GetBallInSpawnByType<IceBall>(typeof(IceBall)).Count <= 0)
            {
                // The first argument is the list of sub-types that SpawnIceBalls reads in order,
                // one entry for each ball.
                object[] args = {data.GetBallTypeByIndexRange(BallType.IceBall, 0, data.IceBallCount)};
                SpawnBallsByType (BallType.IceBall, data.IceBallCount, args);
            }

            if (cityDat.IsHaveDropBomb > 0 && data.GetBallInSpawnByType<TimeBall>(typeof(TimeBall)).Count <= 0)
            {
                object[] args = {data.GetBallTypeByIndexRange(BallType.TimeBall, 0, data.TimeBallCount)};
                SpawnBallsByType (BallType.TimeBall, data.TimeBallCount, args);
            }

            if (cityDat.IsHaveDropGlassBall > 0 && data.GetBallInSpawnByType<GlassBall>(typeof(GlassBall)).Count <= 0)
            {
                object[] args = {data.GetBallTypeByIndexRange(BallType.Glass, 0, data.GlassBallCount)};
                SpawnBallsByType (BallType.Glass, data.GlassBallCount, args);
            }
        }

        /// <summary>
        /// Retries a spawn request after 0.01 to 0.03 seconds. If the counter is still above zero
        /// by then, SpawnBallsByType schedules another retry, so the request waits until the
        /// running batch has finished.
        /// </summary>
        IEnumerator DelaySpawnBallsByType (BallType type, int count, object[] args)
        {
            yield return new WaitForSeconds (UnityEngine.Random.Range (0.01f, 0.03f));

            SpawnBallsByType (type, count, args);
        }

        #region Ball Game Guide 引导
        #region 生成引导小球
        /// <summary>
        /// Starts a tutorial layout for the given stage and keeps the callback and a copy of the
        /// step table. Dictionary's copy constructor copies only the entries, so the inner id lists
        /// are still shared with the caller.
        /// </summary>
        public void CreateGuideBall (int stage, Dictionary<int, List<int>> cfg, CreateGuideBallDone cb)
        {
            m_Stage = stage;
            mOnCreateGuideBallDone = cb;
            guideCfg = new Dictionary<int, List<int>>(cfg);
            BallGameManager.Instance.mBallGameSceneManager.TouchController.SetActive(true);
            CreateGuideBalls(stage);
        }

        void CreateGuideBalls (int stage)
        {
            m_Stage = stage;

            // MonsterGuide is "-1" when no guide ball turns into an ice ball; otherwise it is a
            // '|'-separated list of ball names.
            string iceBallCfg = Framework.Data.DataTable.GetFubenCityByID (BallGameManager.Instance.mBallGameData.cityIdGet).MonsterGuide;

            List<int> iceBallNames = new List<int>();

            if (iceBallCfg != "-1")
            {
                string[] iceBallItems = iceBallCfg.Split ('|');

                foreach (var item in iceBallItems)
                {
                    iceBallNames.Add (int.Parse (item));
                }
            }

            // Guide table rows 1 to 50 each describe one guide ball. Posx, Posy and Color hold one
            // '|'-separated value per stage, picked with stage - 1. For example, with Color
            // "3|1|4" and stage 2, the colour is 1.
            for (int i = 0; i < 50; i++)
            {
                Framework.Data.Tab_BallgameGuide guideDat = Framework.Data.DataTable.GetBallgameGuideByID (i + 1);

                int color = int.Parse (guideDat.Color.Split ('|') [stage - 1]);
                float posX = float.Parse (guideDat.Posx.Split ('|') [stage - 1]);
                float posY = float.Parse (guideDat.Posy.Split ('|') [stage - 1]);

                // Posx and Posy are truncated to whole block coordinates for GetBlockPos.
                Vector3 spawnPos = BallGameManager.Instance.mBallGameSceneManager.GetBlockPos ((int)posX, (int)posY);

                // Alternate rows are offset by 0.05 in opposite directions: rows where posY % 2 is
                // below 1 (even rows) move right, and others move left. For example, posY 3 gives
                // 1, so the ball moves 0.05 to the left.
                spawnPos = new Vector3 (spawnPos.x + (((posY % 2) < 1) ? 0.05f : -0.05f), spawnPos.y, spawnPos.z);

                // Every guide ball is created blue and then recoloured or converted below. The
                // factory's name for the ball is parsed as an int and matched against the ice ball
                // list, and the later lookups use the same names ("1" to "50").
                GameObject ball = BallGameManager.Instance.mFactory.CreateGeneralBall (ObjectColor.Blue);

                // Balls listed in iceBallNames keep their creation colour here. After parenting,
                // they are converted into ice balls that carry the configured colour instead.
                if (!iceBallNames.Contains (int.Parse (ball.name)))
                    BallGameManager.Instance.mFactory.ChangeGeneralBallColor (ball, (ObjectColor)color);

                // Parented before the world position is set, so spawnPos is used as the world
                // position.
                ball.transform.parent = this.transform;
                ball.transform.position = spawnPos;

                if (iceBallNames.Contains (int.Parse (ball.name)))
                    BallGameManager.Instance.mBallGameData.ConvertBallTypeWithoutDestroy (ball, BallType.IceBall, ObjectColor.None, color);
            }

            // Cities above id 4 finish at once. Lower ids first wait 0.6 seconds and check that
            // the step 1 balls are close together.
            if (BallGameManager.Instance.mBallGameData.cityIdGet > 4)
            {
                if (mOnCreateGuideBallDone != null)
                    mOnCreateGuideBallDone ();
            }
            else
            {
                StartCoroutine (DelayShowPinkBall ());
            }
        }

        /// <summary>
        /// Checks the guide balls listed for step 1 in their given order. If any neighbouring pair
        /// is too far apart, the layout is placed again; otherwise the done callback runs.
        /// </summary>
        IEnumerator DelayShowPinkBall()
        {
            yield return new WaitForSeconds (0.6f);

            List<GameObject> pinkBall = new List<GameObject>();
            for (int i = 0; i < guideCfg [1].Count; i++)
            {
                // Each id is looked up as a child name, so every id in step 1 must name an
                // existing guide ball.
                pinkBall.Add (transform.FindChild (guideCfg [1][i].ToString()).gameObject);
            }

            bool tooFar = false;
            for (int i = 0; i < pinkBall.Count - 1; i++)
            {
                float maxDistance = BallGameDefine.GuideBallMaxGap;
                // If any two consecutive balls are GuideBallMaxGap or more apart, the whole layout is placed
                // again and checked again. This repeats until the balls are close enough.
                if (Vector2.Distance (pinkBall [i].transform.position, pinkBall [i + 1].transform.position) >= maxDistance)
                {
                    tooFar = true;
                    break;
                }
            }

            if (tooFar)
            {
                ChangeBallPos ();
            }
            else
            {
                if (mOnCreateGuideBallDone != null)
                    mOnCreateGuideBallDone ();
            }
        }

        /// <summary>
        /// Reads the guide table positions for the current stage again and moves each child named
        /// "1" to "50" to them. It then schedules another spacing check, so ChangeBallPos and
        /// DelayShowPinkBall alternate until the check passes.
        /// </summary>
        void ChangeBallPos()
        {
            for (int i = 0; i < 50; i++)
            {
                Framework.Data.Tab_BallgameGuide guideDat = Framework.Data.DataTable.GetBallgameGuideByID (i + 1);

                string[] posYs = guideDat.Posy.Split ('|');
                string[] posXs = guideDat.Posx.Split ('|');

                float posY = float.Parse (posYs [m_Stage - 1]);

                float posX = float.Parse (posXs [m_Stage - 1]);

                Vector3 spawnPos = BallGameManager.Instance.mBallGameSceneManager.GetBlockPos ((int)posX, (int)posY);

                spawnPos = new Vector3 (spawnPos.x + (((posY % 2) < 1) ? 0.05f : -0.05f), spawnPos.y, spawnPos.z);

                transform.FindChild ((i + 1).ToString()).position = spawnPos;
            }

            StartCoroutine (DelayShowPinkBall ());
        }
        #endregion

        #region 特殊小球
        /// <summary>
        /// Collects the balls for guide step arg into GuideBalls and highlights them after a delay,
        /// or runs the prop guide when the step is a prop step.
        /// </summary>
        public void ShowGuideMask (int arg = 1)
        {
            // Cleared first, so balls from the previous step are not highlighted again.
            GuideBalls.Clear ();

            List<int> list = guideCfg [arg];

            Framework.Data.Tab_BallgameGuide cfg;
            // A single id of 200 or more marks a prop step. Its Posx field holds the prop type.
            if (list.Count == 1 && list [0] >= 200)
            {
                cfg = Framework.Data.DataTable.GetBallgameGuideByID (list [0]);
                StartCoroutine (ShowPropsGuideMask ((BallGamePropsType)int.Parse (cfg.Posx)));
                return;
            }

            for (int i = 0; i < list.Count; i++)
            {
                GameObject ball = null;

                // Ids below 100 are guide ball names. Other ids are looked up in the guide table,
                // and their Posx names a child of the jelly root.
                if (list [i] < 100)
                {
                    ball = transform.FindChild (list [i].ToString()).gameObject;
                }
                else
                {
                    cfg = Framework.Data.DataTable.GetBallgameGuideByID (list [i]);
                    ball = BallGameManager.Instance.mBallGameSceneManager.goMapRoot.transform.FindChild (cfg.Posx).gameObject;
                }

                if (ball != null)
                    GuideBalls.Add (ball.GetComponent<BallObjectBase> ());
            }

            StartCoroutine (ShowGuideMaskProcess ());
        }

        /// <summary>
        /// Waits GuideMaskDelay, shows the prop guide and then tells the guide manager that the
        /// mask is shown.
        /// </summary>
        IEnumerator ShowPropsGuideMask (BallGamePropsType type)
        {
            yield return new WaitForSeconds (BallGameDefine.GuideMaskDelay);

            ShowPropsGuide ((int)type);
            GetGuideManager ().OnShowPropsGuideMaskFinished (type);
        }

        /// <summary>
        /// Points the player at one prop button. propsType starts at 1, so propsType 1 uses
        /// mPropsButtons[0].
        /// </summary>
        void ShowPropsGuide (int propsType)
        {
            // If the player holds none of this prop, one is granted so the guided use can go
            // through.
            if (Game.DataPool.GetPropsCountByType ((BallGamePropsType)propsType) <= 0)
            {
                Game.LogWarning ("PropsCount <= 0");
                Game.DataPool.IncreaseProps ((BallGamePropsType)propsType, 1);
            }

            BallGameWindow window = BallGameManager.Instance.window;
            window.mPropsBar.gameObject.SetActive (true);
            window.mPropsBar.GetComponentInChildren<UIRect> ().alpha = 1f;
            window.mPropsGuideMask.SetActive (true);

            // Every prop button's collider is turned off, so only the guide button placed over the
            // chosen button can be clicked.
            for (int i = 0; i < window.mPropsButtons.Length; i++)
            {
                window.mPropsButtons [i].collider.enabled = false;
            }

            GameObject propsButton = window.mPropsButtons [propsType - 1];
            Vector3 buttonPos = propsButton.transform.localPosition;
            window.mPropsGuideButton.transform.localPosition = buttonPos;
            // The hand is placed 80 units left of and 60 units below the highlighted button.
            window.mPropsGuideHand.transform.localPosition = new Vector3 (buttonPos.x - 80f, buttonPos.y - 60f, 0f);
            // Assigning onClick replaces any handler already on the guide button, so repeated
            // guide steps do not stack clicks.
            UIEventListener.Get (window.mPropsGuideButton).onClick = OnPropsGuideClick;
        }

        void OnPropsGuideClick (GameObject go)
        {
            BallGameWindow window = BallGameManager.Instance.window;
            window.mPropsGuideMask.SetActive (false);
            GetGuideManager ().OnPropsGuideClicked ();
        }

        /// <summary>
        /// Delay before the guide highlights appear: GuideMaskDelay for step 1, GuideMaskNextDelay
        /// for later steps, and none in prop guide mode. Prop guide mode wins because it is checked
        /// last.
        /// </summary>
        IEnumerator ShowGuideMaskProcess()
        {
            float delayTime = BallGameDefine.GuideMaskDelay;

            if (GetGuideManager ().CurrGuideStep > 1)
                delayTime = BallGameDefine.GuideMaskNextDelay;

            if (GetGuideManager ().IsPropsGuideMode ())
                delayTime = 0f;

            yield return new WaitForSeconds (delayTime);

            ShowHighLight (GuideBalls);
            GetGuideManager ().OnShowGuideMaskFinished ();
        }

        /// <summary>
        /// Highlights the balls given for a prop and turns the touch controller on so they can be
        /// tapped.
        /// </summary>
        public void ShowPropsMask(List<BallObjectBase> mBallPropsList)
        {
            BallGameManager.Instance.mBallGameSceneManager.TouchController.SetActive(true);
            ShowHighLight(mBallPropsList);
        }

        void ShowHighLight (List<BallObjectBase> balls)
        {
            for (int i = 0; i < balls.Count; i++)
            {
                // Unity's overloaded null check also skips balls that have been destroyed since
                // the list was built.
                if (balls[i] == null || balls[i].gameObject == null)
                    continue;
                balls[i].ObjectStruct.NPCHighLight.SetActive(true);
            }
        }

        /// <summary>
        /// Each child must carry a BallObjectStruct, because its NPCHighLight is read without a
        /// component check.
        /// </summary>
        public void HideAllHighLight()
        {
            GameObject highLight;
            for (int i = 0; i < this.transform.childCount; i++)
            {
                highLight = this.transform.GetChild(i).GetComponent<BallObjectStruct>().NPCHighLight;
                if (highLight != null)
                {
                    highLight.SetActive(false);
                }
            }
        }
        #endregion
        #endregion

        #region Spawn Balls
        /// <summary>
        /// Single entry point for spawning a batch. It sets PendingSpawnCount to count and starts
        /// the coroutine for the type, which counts the value back down. IceBall and TimeBall need
        /// args[0] to be a List&lt;int&gt; of sub-types with at least count entries. General balls
        /// take an optional BallSpawnFactor in args[0].
        /// </summary>
        public void SpawnBallsByType(BallType type, int count = 1, object[] args = null)
        {
            // Only one batch can run at a time, because all batches share the PendingSpawnCount counter. Extra
            // requests are retried after a short random wait.
            if (PendingSpawnCount > 0)
            {
                Game.LogWarning("Alreay Have : " + PendingSpawnCount + " Ball To Spawn");
                Game.LogWarning("Have Ball Not Init Why Spawn " + type.ToString() + " Ball : Count = " + PendingSpawnCount);
                StartCoroutine(DelaySpawnBallsByType(type, count, args));
                return;
            }

            PendingSpawnCount = count;
            // A negative count becomes 0, so the coroutine ends at once and only calls ShowTips.
            if (PendingSpawnCount < 0)
                PendingSpawnCount = 0;

            switch (type)
            {
            case BallType.General:
                BallGameDefine.BallSpawnFactor factor = BallGameDefine.BallSpawnFactor.UnKnown;

                if (args != null && args.Length >= 1 && args [0] != null)
                {
                    factor = (BallGameDefine.BallSpawnFactor)((int)args [0]);
                }

                StartCoroutine (SpawnUnlimitBalls (factor));
                break;
            case BallType.Glass:
                StartCoroutine(CreateGlassBalls());
                break;
            case BallType.IceBall:
                // A missing sub-type list clears the counter again, so the batch that was refused
                // does not block later spawns.
                if (args[0] == null)
                {
                    Game.LogError("Arg = null ");
                    PendingSpawnCount = 0;
                    return;
                }

                // A value that is not a List<int> becomes null through "as".
                List<int> iceList = args [0] as List<int>;
                StartCoroutine(SpawnIceBalls(iceList));
                break;
            case BallType.FireBall:
                StartCoroutine(SpawnFireBalls());
                break;
            case BallType.TimeBall:
                if (args[0] == null)
                {
                    Game.LogError("Arg = null ");
                    PendingSpawnCount = 0;
                    return;
                }

                List<int> timeList = args [0] as List<int>;
                StartCoroutine(SpawnMagicBall(timeList));
                break;
            default:
                break;
            }
        }

        /// <summary>
        /// Spawns general balls one at a time until the counter reaches zero. Scatter mode uses
        /// SpawnInterval, and spawn point mode uses SpawnPointInterval between balls.
        /// </summary>
        IEnumerator SpawnUnlimitBalls (BallGameDefine.BallSpawnFactor factor)
        {
            Vector3 spawnerPos = Game.Config.ballGameWallManager.GetSpawnPos ();
            float timeSpawn = BallGameDefine.SpawnInterval;
            bool atSpawner = true;

            if (upOffSetPos != spawnerPos)
            {
                timeSpawn = BallGameDefine.SpawnPointInterval;
                atSpawner = false;
            }

            while (PendingSpawnCount > 0)
            {
                // Integer Range excludes 6, so the colour value is 1 to 5.
                int ran = UnityEngine.Random.Range (1, 6);

                Vector3 spawnPos;
                if (atSpawner)
                    spawnPos = upOffSetPos + new Vector3 (UnityEngine.Random.Range (-5, 5), UnityEngine.Random.Range (-3, 5), 0f);
                else
                    spawnPos = spawnerPos;

                GameObject sObj = BallGameManager.Instance.mFactory.CreateGeneralBall ((ObjectColor)ran);
                sObj.transform.parent = this.transform;
                sObj.transform.position = spawnPos;

                // During the game ending, balls are pushed down at EndingSpawnDownSpeed so the
                // refill lands faster.
                int force = BallGameDefine.SpawnDownSpeed;
                if (BallGameManager.Instance.mIsGameEnding)
                    force = BallGameDefine.EndingSpawnDownSpeed;

                // VelocityChange sets the downward speed directly, ignoring mass. Balls from a
                // separate spawn point get no push, unless the batch comes from the gravity
                // refill.
                if (atSpawner || factor == BallGameDefine.BallSpawnFactor.GravityRemainCount)
                    sObj.GetComponentInChildren<Rigidbody> ().AddForce (Vector3.down * force, ForceMode.VelocityChange);

                // The counter drops only after the wait, so PendingSpawnCount stays positive until the last ball
                // of the batch has had time to settle.
                yield return new WaitForSeconds (timeSpawn);

                PendingSpawnCount -= 1;
            }

            ShowTips ();
        }

        /// <summary>
        /// Spawns ice balls and takes their sub-types from iceTypeList in order. The list must hold
        /// at least as many entries as the counter started with.
        /// </summary>
        IEnumerator SpawnIceBalls (List<int> iceTypeList)
        {
            int index = 0;
            Vector3 spawnerPos = Game.Config.ballGameWallManager.GetSpawnPos ();
            float timeSpawn = BallGameDefine.SpawnInterval;
            bool atSpawner = true;

            if (spawnerPos != upOffSetPos)
            {
                timeSpawn = BallGameDefine.SpawnPointInterval;
                atSpawner = false;
            }

            while (PendingSpawnCount > 0)
            {
                IceBallType iceType = (IceBallType)iceTypeList [index];
                index++;

                Vector3 spawnPos;
                if (atSpawner)
                    spawnPos = upOffSetPos + new Vector3 (UnityEngine.Random.Range (-5, 5), UnityEngine.Random.Range (-5, -2), 0f);
                else
                    spawnPos = spawnerPos;

                GameObject ball = BallGameManager.Instance.mFactory.CreateIceBall (iceType);
                ball.transform.parent = this.transform;
                ball.transform.position = spawnPos;

                yield return new WaitForSeconds (timeSpawn);

                PendingSpawnCount -= 1;
            }

            ShowTips ();
        }

        /// <summary>
        /// Spawns glass balls one at a time until the counter reaches zero, then restarts the hint
        /// timer.
        /// </summary>
        IEnumerator CreateGlassBalls()
        {
            Vector3 spawnerPos = Game.Config.ballGameWallManager.GetSpawnPos ();
            float timeSpawn = BallGameDefine.SpawnInterval;
            bool atSpawner = true;

            if (upOffSetPos != spawnerPos)
            {
                atSpawner = false;
                timeSpawn = BallGameDefine.SpawnPointInterval;
            }

            while (PendingSpawnCount > 0)
            {
                Vector3 spawnPos;
                if (atSpawner)
                    spawnPos = upOffSetPos + new Vector3 (UnityEngine.Random.Range (-5, 5), UnityEngine.Random.Range (-3, 5), 0f);
                else
                    spawnPos = spawnerPos;

                GameObject ball = BallGameManager.Instance.mFactory.CreateGlassBall ();
                // Unlike the other spawners, this sets the local position before parenting. The
                // position is therefore taken relative to the ball's parent at creation, not as a
                // world position.
                ball.transform.localPosition = spawnPos;
                ball.transform.parent = this.transform;

                yield return new WaitForSeconds (timeSpawn);

                PendingSpawnCount -= 1;
            }

            ShowTips ();
        }

        /// <summary>
        /// Spawns fire balls one at a time until the counter reaches zero, then restarts the hint
        /// timer.
        /// </summary>
        IEnumerator SpawnFireBalls ()
        {
            Vector3 spawnerPos = Game.Config.ballGameWallManager.GetSpawnPos ();
            float timeSpawn = BallGameDefine.SpawnInterval;
            bool atSpawner = true;

            if (upOffSetPos != spawnerPos)
            {
                atSpawner = false;
                timeSpawn = BallGameDefine.SpawnPointInterval;
            }

            while (PendingSpawnCount > 0)
            {
                Vector3 spawnPos;
                if (atSpawner)
                    spawnPos = upOffSetPos + new Vector3 (UnityEngine.Random.Range (-5, 5), UnityEngine.Random.Range (-3, 5), 0f);
                else
                    spawnPos = spawnerPos;

                GameObject ball = BallGameManager.Instance.mFactory.CreateFireBall ();
                ball.transform.parent = this.transform;
                ball.transform.position = spawnPos;

                yield return new WaitForSeconds (timeSpawn);

                PendingSpawnCount -= 1;
            }

            ShowTips ();
        }

        /// <summary>
        /// Spawns time balls with a random colour from 1 to 5. Their sub-types come from
        /// timeTypeList in order, so the list needs one entry for each ball.
        /// </summary>
        IEnumerator SpawnMagicBall (List<int> timeTypeList)
        {
            int index = 0;
            Vector3 spawnerPos = Game.Config.ballGameWallManager.GetSpawnPos ();
            float timeSpawn = BallGameDefine.SpawnInterval;
            bool atSpawner = true;

            if (upOffSetPos != spawnerPos)
            {
                atSpawner = false;
                timeSpawn = BallGameDefine.SpawnPointInterval;
            }

            while (PendingSpawnCount > 0)
            {
                Vector3 spawnPos;
                if (atSpawner)
                    spawnPos = upOffSetPos + new Vector3 (UnityEngine.Random.Range (-5, 5), UnityEngine.Random.Range (-3, 5), 0f);
                else
                    spawnPos = spawnerPos;

                ObjectColor color = (ObjectColor)UnityEngine.Random.Range (1, 6);
                GameObject ball = BallGameManager.Instance.mFactory.CreateTimeBall (timeTypeList [index++], color);
                ball.transform.parent = this.transform;
                ball.transform.position = spawnPos;

                yield return new WaitForSeconds (timeSpawn);

                PendingSpawnCount -= 1;
            }

            ShowTips ();
        }

        /// <summary>
        /// Destroys the general balls of limitColor, or every general ball when limitColor is None,
        /// and returns how many were destroyed. Destroy takes effect at the end of the frame, so
        /// childCount and the indexes do not shift during the loop.
        /// </summary>
        public int RemoveAllBall (ObjectColor limitColor = ObjectColor.None)
        {
            int generalBallCount = 0;
            for (int i = 0; i < this.transform.childCount; i++)
            {
                BallBase ball = this.transform.GetChild(i).GetComponent<BallBase>();

                if (limitColor != ObjectColor.None && ball.CurrentColor != limitColor)//All Ball Can Remove
                    continue;

                if (ball.GetBallType() ==  BallType.General)
                {
                    generalBallCount += 1;
                    Destroy(this.transform.GetChild(i).gameObject);
                }
            }

            return generalBallCount;
        }

        /// <summary>
        /// Clears the current selection, removes the matching general balls and spawns the same
        /// number again. For example, removing 12 red balls spawns 12 new balls of random colours.
        /// </summary>
        public void ReSpawnBall(ObjectColor limitColor = ObjectColor.None)
        {
            BallGameManager.Instance.mBallGameData.ClearSelect();

            int generalBallCount = RemoveAllBall(limitColor);

            // If nothing was removed, a full set of InitBallCount balls is spawned instead.
            if (generalBallCount == 0)
                generalBallCount = BallGameDefine.InitBallCount;

            SpawnBallsByType(BallType.General, generalBallCount);
        }
        #endregion

        #region Tips
        /// <summary>
        /// Stops the hint timer started by ShowTips.
        /// </summary>
        public void StopTips()
        {
            StopCoroutine("Tips");
        }

        /// <summary>
        /// Restarts the hint countdown from the start. It does not restart while the game is
        /// ending, paused, on a guide level, using props or waiting to show the unlock guide.
        /// </summary>
        public void ShowTips()
        {
            StopCoroutine("Tips");

            if (BallGameManager.Instance.mIsGameEnding || BallGameManager.Instance.mIsPause || BallGameManager.Instance.mIsGuideLevel || BallGameManager.Instance.mIsUsingProps || BallGameManager.Instance.mHasToShowUnlockBallGuide)
                return;

            // Started by name so that StopCoroutine("Tips") can cancel it.
            StartCoroutine("Tips");
        }

        /// <summary>
        /// Waits TipsDelay, or MultiSpawnTipsDelay on multi-spawn walls, and then looks for a move
        /// to hint.
        /// </summary>
        IEnumerator Tips()
        {
            float delayTime = BallGameDefine.TipsDelay;

            if (Game.Config.ballGameWallManager.wallType == BallGameWallType.MultiSpawnWalls)
                delayTime = BallGameDefine.MultiSpawnTipsDelay;

            yield return new WaitForSeconds (delayTime);

            CheckTips ();
        }

        /// <summary>
        /// Tries three hints in order: three landed balls of one colour, three balls of a jelly's
        /// colour near that jelly, then the special balls. When none applies, it shows the "no can
        /// save" notice and replaces all general balls. Each hint it shows calls ShowTips, so the
        /// hint appears again after the next delay.
        /// </summary>
        void CheckTips ()
        {
            if (BallGameManager.Instance.mIsUsingProps)
                return;

            if (Game.Config.ballGameWallManager.wallType == BallGameWallType.GravityWalls)
                return;

            // While a batch is still spawning, the search is postponed by one more delay.
            if (PendingSpawnCount > 0)
            {
                ShowTips ();
                return;
            }

            List<BallObjectBase> matchList = new List<BallObjectBase>();

            for (int i = 0; i < this.transform.childCount; i++)
            {
                Transform child = this.transform.GetChild (i);

                // Only balls at or below LandedBallMaxY are considered, which excludes balls that have not yet
                // landed.
                if (child.localPosition.y > BallGameDefine.LandedBallMaxY)
                    continue;

                // Fire, ice and glass balls never start a colour match.
                if (child.GetComponent<IceBall> () != null || child.GetComponent<FireBall> () != null || child.GetComponent<GlassBall> () != null)
                    continue;

                matchList.Clear ();
                matchList.Add (child.GetComponent<BallObjectBase> ());

                // A match hint needs at least three balls of the same colour within radius TipsRadius of a
                // ball. The ball itself counts as one of the three.
                Collider[] colliders = Physics.OverlapSphere (child.position, BallGameDefine.TipsRadius);
                for (int j = 0; j < colliders.Length; j++)
                {
                    // A collider may sit on a child object of a ball, so the parent chain is also
                    // searched.
                    BallObjectBase ball = colliders [j].transform.GetComponent<BallObjectBase> ();
                    if (ball == null)
                        ball = colliders [j].transform.GetComponentInParent<BallObjectBase> ();
                    if (ball == null)
                        continue;

                    if (matchList.Contains (ball))
                        continue;

                    Vector3 ballPos = ball.gameObject.transform.localPosition;
                    // Neighbours are limited to landed balls between TipsLeftLimit and
                    // TipsRightLimit.
                    if (ballPos.y > BallGameDefine.LandedBallMaxY || ballPos.x > BallGameDefine.TipsRightLimit || ballPos.x < BallGameDefine.TipsLeftLimit)
                        continue;

                    if (ball is FireBall || ball is IceBall || ball is GlassBall)
                        continue;

                    if (ball.CurrentColor == child.GetComponent<BallObjectBase> ().CurrentColor)
                        matchList.Add (ball);

                    // The effect is parented under each ball's EffectRoot, so it follows the ball.
                    // It is scaled to 0.8 in x and y.
                    if (matchList.Count >= 3)
                    {
                        foreach (BallObjectBase item in matchList)
                        {
                            GameObject sObj = BallGameManager.Instance.mFactory.GetEffect (EffectType.TipsEffect, null);
                            sObj.transform.localPosition = item.ObjectStruct.EffectRoot.position;
                            sObj.transform.parent = item.ObjectStruct.EffectRoot;
                            sObj.transform.localScale = new Vector3 (0.8f, 0.8f, 1);
                            ShowTips ();
                        }
                        return;
                    }
                }
            }

            // Jelly pass: matchList starts empty here, so three balls other than the jelly must
            // share its colour within JellyTipsRadius. For example, two red balls near a red jelly
            // give no hint.
            GameObject jellyRoot = BallGameManager.Instance.mBallGameSceneManager.goMapRoot;
            for (int i = 0; i < jellyRoot.transform.childCount; i++)
            {
                matchList.Clear ();

                JellyCube jelly = jellyRoot.transform.GetChild (i).GetComponent<JellyCube> ();
                if (jelly == null)
                    continue;

                Collider[] colliders = Physics.OverlapSphere (jelly.transform.position, BallGameDefine.JellyTipsRadius);
                for (int j = 0; j < colliders.Length; j++)
                {
                    BallObjectBase ball = colliders [j].transform.GetComponent<BallObjectBase> ();
                    if (ball == null)
                        ball = colliders [j].transform.GetComponentInParent<BallObjectBase> ();
                    if (ball == null)
                        continue;

                    if (matchList.Contains (ball))
                        continue;

                    if (ball.CurrentColor == jelly.CurrentColor)
                        matchList.Add (ball);

                    if (matchList.Count >= 3)
                    {
                        Game.LogError ("4");
                        foreach (BallObjectBase item in matchList)
                        {
                            GameObject sObj = BallGameManager.Instance.mFactory.GetEffect (EffectType.TipsEffect, null);
                            sObj.transform.localPosition = item.ObjectStruct.EffectRoot.position;
                            sObj.transform.parent = item.ObjectStruct.EffectRoot;
                            sObj.transform.localScale = new Vector3 (0.8f, 0.8f, 1);
                            ShowTips ();
                        }
                        return;
                    }
                }
            }

            // Special balls are hinted when some exist and their number differs from the number of
            // colour balls in the spawn area.
            List<BallObjectBase> specialList = BallGameManager.Instance.mBallGameData.GetSpecialBallList ();
            List<ColorBall> colorBallList = BallGameManager.Instance.mBallGameData.GetBallInSpawnByType<ColorBall> (typeof(ColorBall));

            if (specialList.Count > 0 && specialList.Count != colorBallList.Count)
            {
                foreach (BallObjectBase item in specialList)
                {
                    GameObject sObj = BallGameManager.Instance.mFactory.GetEffect (EffectType.TipsEffect, null);
                    sObj.transform.localPosition = item.ObjectStruct.EffectRoot.position;
                    sObj.transform.parent = item.ObjectStruct.EffectRoot;
                    sObj.transform.localScale = new Vector3 (0.8f, 0.8f, 1);
                    ShowTips ();
                }
                return;
            }

            // The fade tween is rewound before the notice is shown, so it plays from the start
            // each time.
            BallGameManager.Instance.window.mNoCanSave.GetComponent<TweenAlpha> ().ResetToBeginning ();
            BallGameManager.Instance.window.mNoCanSave.SetActive (true);
            ReSpawnBall (ObjectColor.None);
        }
        #endregion

        /// <summary>
        /// Clears the counter and stops the hint, drop and refill coroutines. A spawn coroutine
        /// that is still waiting decrements once more after its wait and then leaves its loop.
        /// </summary>
        public void Destroy ()
        {
            ballCount = 0;

            StopCoroutine("Tips");

            StopDropOtherBalls();

            StopRemainBallCount ();

            // DestroyImmediate removes the child at once, so the loop runs from the last index
            // down to keep the remaining indexes valid.
            for (int i = this.transform.childCount - 1; i >= 0; i--)
            {
                DestroyImmediate(this.transform.GetChild(i).gameObject);
            }
        }
    }
}
