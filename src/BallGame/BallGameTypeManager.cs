/*
 * Tracks a ball-game level's pass goals, kill progress, score and star rating. Init reads the
 * level's pass types from the city table and builds two per-type dictionaries: required amounts
 * and amounts saved so far. Each OnObjectSaved call counts a watched object, adds one point and
 * either tops up IceBall, GlassBall or TimeBall spawns or ends the game as a win once every goal
 * is met. AddScore then re-rates stars and shows the success box the first time three stars are
 * reached. Init must run before any other instance call, and Destroy resets the counters.
 */
using UnityEngine;
using System;
using Framework.Data;
using System.Collections.Generic;

namespace BallGame
{
    /// <summary>
    /// This is the class to manage game type of ball game
    /// </summary>
    public class BallGameTypeManager
    {
        /// <summary>
        /// Init replaces this list with a new one read from the table, so any reference taken
        /// before Init keeps the old list.
        /// </summary>
        public List<BallGameType> currentGameTypeList = new List<BallGameType>();

        /// <summary>
        /// Key is the object type, value is amount already saved. 
        /// </summary>
        private Dictionary<Type, int> currentAmountDict = new Dictionary<Type, int>();

        /// <summary>
        /// Key is the object type, value is amount. 
        /// </summary>
        private Dictionary<Type, int> needTypeAmountDict = new Dictionary<Type, int>();

        /// <summary>
        /// Current ball game data
        /// </summary>
        private BallGameData currentData;

        /// <summary>
        /// Total amount of ball need to be killed
        /// </summary>
        private int _totalNeedKill;

        /// <summary>
        /// Total number of ball killed
        /// </summary>
        private int _totalKilled;

        /// <summary>
        /// Level Score
        /// </summary>
        private int _levelScore;
        public int LevelScore
        {
            get
            {
                return _levelScore;
            }

            private set
            {
                _levelScore = value;
            }
        }


        /// <summary>
        /// Game star
        /// </summary>
        private int _ballGameStarLevel = 0;
        public int StarLevel
        {
            get
            {
                return _ballGameStarLevel;
            }

            private set
            {
                _ballGameStarLevel = value;
            }
        }

        /// <summary>
        /// Resets all counters and dictionaries, then loads the goals for the new level; without
        /// the clears, InitTypeAmount's Add calls would throw on keys left from the last level.
        /// </summary>
        public void Init(BallGameData data)
        {
            LevelScore = 0;
            StarLevel = 0;

            currentGameTypeList.Clear();

            currentAmountDict.Clear();
            needTypeAmountDict.Clear();

            _totalKilled = 0;
            _totalNeedKill = 0;

            // Must be set before the two calls below, since both read cityIdGet from it.
            currentData = data;

            //Get game type list ~~~~~~~~~~~
            currentGameTypeList = GetGameTypeListByLevelID(currentData.cityIdGet);

            //Get all amount the player need to kill ~~~~~~~~~~
            InitTypeAmount();
        }

        /// <summary>
        /// Register every watched type and the amount the player needs to kill
        /// </summary>
        private void InitTypeAmount()
        {
            // One table row supplies every required amount below, chosen by the pass type.
            Tab_FubenCity tempFuBenCity = DataTable.GetFubenCityByID(currentData.cityIdGet);

            for (int i = 0; i < currentGameTypeList.Count; i++)
            {
                BallGameType tempGameType = currentGameTypeList[i];

                switch (tempGameType)
                {
                    case BallGameType.KillAllIceCube:
                        {
                            // Dictionary.Add throws on a duplicate key, so a type listed twice in
                            // PassType fails here.
                            currentAmountDict.Add(typeof(IceCube), 0);

                            // The required count is the number of '|'-separated entries, so
                            // "2|5|9" needs three ice cubes.
                            int iceCubeNum = tempFuBenCity.IcePosX.Split('|').Length;

                            needTypeAmountDict.Add(typeof(IceCube), iceCubeNum);

                            _totalNeedKill += iceCubeNum;

                            break;
                        }

                    case BallGameType.KillAllJelly:
                        {
                            currentAmountDict.Add(typeof(JellyCube), 0);

                            int jellyNum = tempFuBenCity.JellyPosX.Split('|').Length;

                            needTypeAmountDict.Add(typeof(JellyCube), jellyNum);

                            _totalNeedKill += jellyNum;

                            break;
                        }

                    case BallGameType.KillAllGlassBall:
                        {
                            currentAmountDict.Add(typeof(GlassBall), 0);

                            // Glass balls take their goal from a plain number column rather than
                            // from a position list.
                            needTypeAmountDict.Add(typeof(GlassBall), tempFuBenCity.GlassBallNum);

                            _totalNeedKill += tempFuBenCity.GlassBallNum;

                            break;
                        }

                    case BallGameType.KillAllTimeBall:
                        {
                            currentAmountDict.Add(typeof(TimeBall), 0);

                            // The TimeBall goal is read from the BombNum column.
                            needTypeAmountDict.Add(typeof(TimeBall), tempFuBenCity.BombNum);

                            _totalNeedKill += tempFuBenCity.BombNum;

                            break;
                        }

                    // KillNBalls watches GeneralBall, and its goal is the row's Param value.
                    case BallGameType.KillNBalls:
                        {
                            currentAmountDict.Add(typeof(GeneralBall), 0);

                            needTypeAmountDict.Add(typeof(GeneralBall), tempFuBenCity.Param);

                            _totalNeedKill += tempFuBenCity.Param;

                            break;
                        }

                    case BallGameType.KillNIceBall:
                        {
                            currentAmountDict.Add(typeof(IceBall), 0);

                            needTypeAmountDict.Add(typeof(IceBall), tempFuBenCity.IceBallNum);

                            _totalNeedKill += tempFuBenCity.IceBallNum;

                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Total number of ball need to be killed
        /// </summary>
        /// <returns></returns>
        public int GetTotalNeedKill()
        {
            return _totalNeedKill;
        }


        /// <summary>
        /// Return current killed number
        /// </summary>
        /// <returns></returns>
        public int GetTotalKilled()
        {
            return _totalKilled;
        }

        /// <summary>
        /// When any object saved, BallGameTypeManager will record it and check whether the game is over
        /// </summary>
        /// <param name="type"></param>
        public void OnObjectSaved(Type type)
        {
            // Saves of types that are not goals of this level are ignored; IsWatched makes the
            // same check.
            if (!currentAmountDict.ContainsKey(type))
                return;

            // Once the game is ending, later saves change neither the counts nor the score.
            if (BallGameManager.Instance.mIsGameEnding)
                return;

            // Caps each type at its goal, so extra kills of a finished type never push
            // _totalKilled toward a win; with a goal of 5 ice cubes, the sixth is ignored.
            if (currentAmountDict[type] >= needTypeAmountDict[type])
                return;

            currentAmountDict[type]++;

            _totalKilled++;

            // Every counted save is worth exactly one point, which also re-checks the star level.
            AddScore(1);

            #region CheckNumber

            // The win is judged on the sum over all goals: with 4 cubes and 3 jellies required,
            // the seventh counted save wins.
            if (_totalKilled < _totalNeedKill)
            {
                // Only IceBall, GlassBall and TimeBall lead to new spawns; other types fall
                // through the method unchanged.
                CoundownChangeTyleType(type);
            }

            else
            {
                Game.Log("GameWin Add Life");

                // A win grants one life before the result is recorded and the game quits.
                Game.DataPool.m_LifeMng.AddLife(1);

                AnalyticsManager.Instance.RecordLevelFinish(currentData.cityIdGet.ToString());

                BallGameManager.Instance.GameQuitWithStatus(BallGameStatus.GameWin);
            }

            #endregion
        }

        /// <summary>
        /// When countdown start, add another one
        /// </summary>
        /// <param name="type"></param>
        private void CoundownChangeTyleType(Type type)
        {
            // Both locals are set again in each branch; GlassBall passes null instead of
            // extraData.
            int spawnNumber;
            object[] extraData;

            if (type == typeof(IceBall))
            {
                // A finished type spawns no more balls.
                if (currentAmountDict[type] >= needTypeAmountDict[type])
                    return;

                // A new batch is spawned only once at most one ball of this type is still in play.
                if (currentData.GetBallInSpawnByType<IceBall>(type).Count > 1)
                    return;

                // Batch size comes from the data and is clamped to the remaining goal: with a goal
                // of 10, 8 saved and IceBallCount 3, only 2 spawn.
                spawnNumber = currentData.IceBallCount;

                if (spawnNumber + currentAmountDict[type] > needTypeAmountDict[type])
                {
                    spawnNumber = needTypeAmountDict[type] - currentAmountDict[type];
                }

                // Passes the ball types for the index range that starts at the saved count and is
                // spawnNumber long, so each batch continues where the last one ended.
                extraData = new object[]
                   {
                           currentData.GetBallTypeByIndexRange(BallType.IceBall, currentAmountDict[type], spawnNumber)
                   };

                BallGameManager.Instance.mBallGameSceneManager.m_SpawnManager.SpawnBallsByType(BallType.IceBall, spawnNumber, extraData);
            }

            else if (type == typeof(GlassBall))
            {
                // Same rules as the IceBall branch, using GlassBallCount for the batch size.
                if (currentAmountDict[type] >= needTypeAmountDict[type])
                    return;

                if (currentData.GetBallInSpawnByType<GlassBall>(type).Count > 1)
                    return;

                spawnNumber = currentData.GlassBallCount;

                if (spawnNumber + currentAmountDict[type] > needTypeAmountDict[type])
                {
                    spawnNumber = needTypeAmountDict[type] - currentAmountDict[type];
                }

                BallGameManager.Instance.mBallGameSceneManager.m_SpawnManager.SpawnBallsByType(BallType.Glass, spawnNumber, null);
            }

            else if (type == typeof(TimeBall))
            {
                if (currentAmountDict[type] >= needTypeAmountDict[type])
                    return;

                if (currentData.GetBallInSpawnByType<TimeBall>(type).Count > 1)
                    return;

                // Same clamp as above, using TimeBallCount.
                spawnNumber = currentData.TimeBallCount;

                if (spawnNumber + currentAmountDict[type] > needTypeAmountDict[type])
                {
                    spawnNumber = needTypeAmountDict[type] - currentAmountDict[type];
                }

                extraData = new object[]
                   {
                           currentData.GetBallTypeByIndexRange(BallType.TimeBall, currentAmountDict[type], spawnNumber)
                   };

                BallGameManager.Instance.mBallGameSceneManager.m_SpawnManager.SpawnBallsByType(BallType.TimeBall, spawnNumber, extraData);
            }
        }


        /// <summary>
        /// Add score, notify listeners and check the star level
        /// </summary>
        /// <returns></returns>
        public bool AddScore(int amount)
        {
            // Non-positive amounts are logged and rejected with false, leaving score and stars
            // untouched.
            if (amount <= 0)
            {
                Game.LogError("Ball Game Add Score <= 0");
                return false;
            }

            LevelScore += amount;

            // Listeners are told of the new score before the star level is re-rated.
            Game.EventMgr.Fire(Framework.Event.EventDefine.BallGameScoreChanged);

            CheckScore();

            return true;
        }

        /// <summary>
        /// Check score level
        /// </summary>
        public void CheckScore()
        {
           
            int curLevel = 0;
            BallGameResult data = null;
            UILabel scoreLabel = null;
            List<int> levelStarScoreList;

            // Stars are re-rated only below three; once three is reached, later calls only refresh
            // the visible total label.
            if (StarLevel < 3)
            {
                // The list is read as the one-, two- and three-star thresholds at indexes 0, 1 and
                // 2.
                levelStarScoreList = DataPool.GetLevelThreeStarScore(currentData.cityIdGet);

                #region ScoreLevel

                // Checked from the highest threshold down: with thresholds 10, 20 and 30, a score
                // of 25 gives 2 stars and a score of 9 gives 0.
                if (LevelScore >= levelStarScoreList[2])
                {
                    curLevel = 3;
                }
                else if (LevelScore >= levelStarScoreList[1])
                {
                    curLevel = 2;
                }
                else if (LevelScore >= levelStarScoreList[0])
                {
                    curLevel = 1;
                }

                #endregion

                StarLevel = curLevel;

                // The success box is shown once per level, because the next call takes the else
                // branch once StarLevel is 3.
                if (curLevel == 3)
                {
                    data = new BallGameResult();

                    data.Stage = BallGameManager.Instance.mBallGameData.cityIdGet;

                    data.Status = BallGameStatus.GameWin;

                    data.Score = LevelScore;

                    data.StarCount = 3;

                    BallGameManager.Instance.mBallGameSceneManager.ShowGameSuccessBox(data);
                }
            }
            else
            {
                // Returns when the widget root has no child, so the GetChild(0) call below is
                // reached only if a child exists.
                if (BallGameManager.Instance.window.goWidgetRoot.transform.childCount <= 0)
                    return;

                GameObject widget = BallGameManager.Instance.window.goWidgetRoot.transform.GetChild(0).gameObject;

                scoreLabel = widget.GetComponent<ClearingWidget>().TotalScore;

                // The label is updated only while it is active in the scene.
                if (!scoreLabel.gameObject.activeInHierarchy)
                    return;

                scoreLabel.text = LevelScore.ToString();
            }
        }
       

        /// <summary>
        /// Check if game is depends on that type
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public bool IsWatched(Type type)
        {
            // True only for the types that Init registered as goals.
            return currentAmountDict.ContainsKey(type);
        }

        /// <summary>
        /// Get Game Type by Game level id
        /// </summary>
        /// <returns></returns>
        public static List<BallGameType> GetGameTypeListByLevelID(int levelID)
        {
            List<BallGameType> returnList = new List<BallGameType>();

            // PassType holds enum values as numbers separated by '|', so "1|3" gives two pass
            // types; int.Parse throws on an entry that is not a number.
            string[] stringArray = DataTable.GetFubenCityByID(levelID).PassType.Split('|');

            for (int i = 0; i < stringArray.Length; i++)
            {
                returnList.Add((BallGameType)int.Parse(stringArray[i]));

                Game.Log("Game Type : " + ((BallGameType)int.Parse(stringArray[i])));

            }

            return returnList;
        }

        /// <summary>
        /// Get introText
        /// </summary>
        /// <returns></returns>
        public static string GetTypeIntroText(int levelId, List<BallGameType> typeList)
        {           
            // Three or more pass types always get the same combined text, whichever types they
            // are.
            if (typeList.Count >= 3)
            {
                return Game.Globalization.GetWord(LanguageIDDefine.Aim_IceCube_Jelly_IceBall);
            }
            else if (typeList.Count == 2)
            {
                // A pair of types that matches none of the three checks falls through to the empty
                // string at the end.
                if (typeList.Contains(BallGameType.KillNIceBall) && typeList.Contains(BallGameType.KillAllIceCube))
                {
                    return Game.Globalization.GetWord(LanguageIDDefine.Aim_IceCube_IceBall);
                }
                else if (typeList.Contains(BallGameType.KillNIceBall) && typeList.Contains(BallGameType.KillAllJelly))
                {
                    return Game.Globalization.GetWord(LanguageIDDefine.Aim_Jelly_IceBall);
                }
                else if (typeList.Contains(BallGameType.KillAllJelly) && typeList.Contains(BallGameType.KillAllIceCube))
                {
                    return Game.Globalization.GetWord(LanguageIDDefine.Aim_IceCube_Jelly);
                }
            }
            else if (typeList.Count == 1)
            {
                if (typeList.Contains(BallGameType.KillNBalls))
                {
                    // Only KillNBalls text carries a number, the row's Param, formatted into the
                    // localized word.
                    int neddKillNum = DataTable.GetFubenCityByID(levelId).Param;

                    return string.Format(Game.Globalization.GetWord(LanguageIDDefine.Aim_Ball), neddKillNum);
                }
                else if (typeList.Contains(BallGameType.KillAllIceCube))
                {
                    return Game.Globalization.GetWord(LanguageIDDefine.Aim_IceCube);
                }
                else if (typeList.Contains(BallGameType.KillAllJelly))
                {
                    return Game.Globalization.GetWord(LanguageIDDefine.Aim_Jelly);
                }
                else if (typeList.Contains(BallGameType.KillNIceBall))
                {
                    return Game.Globalization.GetWord(LanguageIDDefine.Aim_IceBall);
                }
                else if (typeList.Contains(BallGameType.KillAllGlassBall))
                {
                    return Game.Globalization.GetWord(LanguageIDDefine.Aim_Glass);
                }
                else if (typeList.Contains(BallGameType.KillAllTimeBall))
                {
                    return Game.Globalization.GetWord(LanguageIDDefine.Aim_TimeBall);
                }
            }

            // Returned when no case matches, including an empty type list.
            return string.Empty;
        }

        /// <summary>
        /// Get remain number to kill
        /// </summary>
        /// <returns></returns>
        public int GetRemainToKill()
        {
            // The remaining count reaches zero at the moment OnObjectSaved declares the win.
            return GetTotalNeedKill() - GetTotalKilled();
        }

        /// <summary>
        /// Clears the same state that Init sets, except currentData, which keeps the last level's
        /// data until the next Init.
        /// </summary>
        public void Destroy()
        {
            needTypeAmountDict.Clear();
            currentAmountDict.Clear();

            currentGameTypeList.Clear();

            _totalNeedKill = 0;
            _totalKilled = 0;

            LevelScore = 0;
            StarLevel = 0;
 
        }
    }
}
