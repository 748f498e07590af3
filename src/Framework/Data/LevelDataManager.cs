/*
 * Keeps each level's star count in dataDics, keyed by level number, and saves it to PlayerPrefs as
 * an encoded "|"-separated string. The furthest unlocked level is stored separately under the
 * LastLevel key. GetLastLevel reads it, and UpdateLastLevel moves it forward once that level has
 * stars. UpdateLevelStarByIndex records a result: it changes the star count, rewrites the save and
 * may unlock the next level. Init must run before the other instance methods, because they read
 * dataDics. The static area helpers map level numbers to area IDs through DataTable.GetFubenArea.
 */
using Framework.Data;
using System.Collections.Generic;
using UnityEngine;

namespace Framework.Data
{
    public partial class LevelDataManager
    {
        /// <summary>
        /// Only values are saved, in enumeration order; parsing renumbers them 1, 2, 3... by
        /// position, not by the original keys.
        /// </summary>
        public Dictionary<int, LevelData> dataDics;

        private byte[] _LevelDatas;

        public bool levelFlag;

        public void Init()
        {
            ParseLevelDataFromLocal();
        }

        /// <summary>
        /// Packs star counts two bits each, four levels per byte. For example, stars 3 then 1 give
        /// 3 | (1 &lt;&lt; 2) = 7 in the first byte, and the fifth level starts the next byte. Bits
        /// are ORed into the bytes already there.
        /// </summary>
        private void UpdateOnlineLevelData()
        {
            int index = 0, shift = 0;

            foreach (KeyValuePair<int, LevelData> cell in dataDics)
            {
                this._LevelDatas[index] = (byte)(this._LevelDatas[index] | (uint)cell.Value.StarCount << shift);

                // shift runs 0, 2, 4, 6, then wraps to 0 and index moves to the next byte.
                if (shift + 2 != 8)
                {
                    shift += 2;
                }
                else
                {
                    shift = 0;
                    ++index;
                }
            }

            SaveLevelLocal();
        }

        /// <summary>
        /// Rewrites the whole save, not just the given level.
        /// </summary>
        private void UpdateLevel(LevelData data)
        {
            SaveLevelLocal();
        }

        private void SaveLevelLocal()
        {
            // For stars 3, 1, 2 this builds "3|1|2|", trailing separator included, before
            // encoding.
            string saveString = string.Empty;

            foreach (KeyValuePair<int, LevelData> cell in dataDics)
            {
                int starCount = cell.Value.StarCount;

                saveString = saveString + starCount.ToString() + '|';
            }

            saveString = StringMyEncode.encode(saveString);

            PlayerPrefs.SetString(PlayerPrefsKeys.LevelStars, saveString);
        }

        public void ParseLevelDataFromLocal()
        {
            Dictionary<int, LevelData> tempDatas = new Dictionary<int, LevelData>();

            // dataDics is replaced before the key check, so with no save it ends up empty rather
            // than keeping old data.
            dataDics = tempDatas;

            if (!PlayerPrefs.HasKey(PlayerPrefsKeys.LevelStars))
                return;

            string dataString = PlayerPrefs.GetString(PlayerPrefsKeys.LevelStars);

            dataString = StringMyEncode.deEncode(dataString);

            // Splitting "3|1|" yields "3", "1", ""; empty pieces add no level and do not advance
            // the numbering.
            string[] strArray = dataString.Split(new char[1] { '|' });

            int level = 1;

            for (int i = 0; i < strArray.Length; ++i)
            {
                if (!string.IsNullOrEmpty(strArray[i]))
                {
                    tempDatas.Add(level, new LevelData(level, int.Parse(strArray[i])));
                    ++level;
                }
            }

            int levelOfPlayer = GetLastLevel();

            // The current last level is normally unplayed, so a saved entry for it is dropped
            // unless it is the final level in the table. For example, with last level 5 of 20,
            // entry 5 is removed.
            if (tempDatas.ContainsKey(levelOfPlayer) && levelOfPlayer != DataTable.GetFubenCity().Count)
            {
                Game.LogError("Why Contains Last Level : " + levelOfPlayer);

                tempDatas.Remove(levelOfPlayer);
            }

            AnalyticsManager.Instance.RecordPlayerLevel(levelOfPlayer.ToString());

            Game.Log("Begin Last Level = " + levelOfPlayer);
        }

        /// <summary>
        /// A negative count is logged and clamped to 0. An existing level changes only if the new
        /// count is higher. A new index is always stored. The returned entry is the stored one,
        /// unchanged if no improvement was made.
        /// </summary>
        public LevelData UpdateLevelStarByIndex(int index, int count)
        {
            if (count < 0)
            {
                Game.LogError("Why StarCount = " + count);

                count = 0;
            }

            if (dataDics.ContainsKey(index))
            {
                if (dataDics[index].StarCount < count)
                {
                    // A level first cleared with zero stars unlocks the next one once it gains stars.
                    bool unlockNext = dataDics[index].StarCount <= 0;

                    dataDics[index].UpdateStar(count);

                    UpdateLevel(dataDics[index]);

                    UpdateLevelStat(index);

                    if (unlockNext)
                    {
                        UpdateLastLevel(index);
                    }
                }
            }
            else
            {
                // A new level may be stored with 0 stars. In that case UpdateLastLevel declines to
                // advance, and the next level unlocks only when a later call raises this one above
                // zero.
                dataDics.Add(index, new LevelData(index, count));

                UpdateLevel(dataDics[index]);

                UpdateLastLevel(index);
            }

            return dataDics[index];
        }

        /// <summary>
        /// Returns stored data, or a fresh zero-star entry for the unlocked but unplayed last
        /// level, which is not added to dataDics. Any other level gets null.
        /// </summary>
        public LevelData GetLevelByIndex(int index)
        {
            if (dataDics.ContainsKey(index))
            {
                return dataDics[index];
            }
            else
            {
                if (index == GetLastLevel())
                {
                    return new LevelData(index, 0);
                }
            }
            return null;
        }

        /// <summary>
        /// On first call this seeds the key with an encoded "1", so a new player starts at level 1.
        /// </summary>
        public static int GetLastLevel()
        {
            if (!PlayerPrefs.HasKey(PlayerPrefsKeys.LastLevel))
                PlayerPrefs.SetString(PlayerPrefsKeys.LastLevel, StringMyEncode.encode("1"));

            string level = PlayerPrefs.GetString(PlayerPrefsKeys.LastLevel);

            level = StringMyEncode.deEncode(level);

            return int.Parse(level);
        }

        /// <summary>
        /// Advances only when level equals the current last level and that level has stars; any
        /// mismatch is logged and ignored. For example, last level 4 cleared with 2 stars makes
        /// level 5 the last.
        /// </summary>
        private void UpdateLastLevel(int level)
        {
            int lastLevel = GetLastLevel();

            if (level < lastLevel)
            {
                Game.LogError("Why ? Index < Last -> " + level + " -> " + lastLevel);
                return;
            }

            if (level > lastLevel)
            {
                Game.LogError("Why Index > LastLevel");
                Game.LogError("Index = " + level);
                Game.LogError("Last Level = " + lastLevel);
                return;
            }

            if (dataDics[lastLevel] == null)
            {
                Game.LogError("Why Last Level = null");
                Game.LogError("LastLevel = " + lastLevel);
                return;
            }

            LevelData levelData = dataDics[lastLevel];

            if (levelData.StarCount <= 0)
            {
                Game.LogError("Now Last Level Star <= 0 , Why UpdateLastLevel ? ");
                return;
            }

            // Capped at the city table's count, so clearing the final level leaves it as the last
            // level.
            if (lastLevel < DataTable.GetFubenCity().Count)
            {
                lastLevel++;
            }

            AnalyticsManager.Instance.RecordPlayerLevel(lastLevel.ToString());

            Dictionary<string, string> parameter = new Dictionary<string, string>();

            string str = Umeng.Analytics.GetConfigParamForKey("EnableMID");

            // Only when the remote "EnableMID" value is exactly "true" is the parameter map
            // filled; otherwise both events below are sent with an empty map.
            if (!string.IsNullOrEmpty(str) && str == "true")
            {
                parameter.Add(BallGameDefine.SCVersion, lastLevel.ToString());

                AnalyticsManager.Instance.RecordEvent(1.ToString());
            }

            AnalyticsManager.Instance.RecordEventWithArgs(((int)UMengAnalyticsInterface.SupportEvent.UserLevel).ToString(), parameter);

            AnalyticsManager.Instance.RecordEventWithArgsAndValue(((int)UMengAnalyticsInterface.SupportEvent.LastLevel).ToString(), parameter, lastLevel);

            // The new last level is written only after the analytics calls.
            PlayerPrefs.SetString(PlayerPrefsKeys.LastLevel, StringMyEncode.encode(lastLevel.ToString()));

            Game.Log("Now LastLevel = " + lastLevel);
        }

        private void UpdateLevelStat(int level)
        { }

        /// <summary>
        /// 调试 : 开启全部关卡
        /// </summary>
        public void DebugOpenAllLevel()
        {
            dataDics.Clear();

            Game.LogError("DataTable.GetFubenCity().Count = " + DataTable.GetFubenCity().Count);

            // Levels 1 through the table count each get 3 stars. Last level is set to the count
            // itself, so parsing keeps the final entry.
            for (int level = 0; level < DataTable.GetFubenCity().Count; level++)
            {
                dataDics.Add(level + 1, new LevelData(level + 1, 3));
            }

            PlayerPrefs.SetString(PlayerPrefsKeys.LastLevel , StringMyEncode.encode(DataTable.GetFubenCity().Count.ToString()));

            SaveLevelLocal();
        }

        /// <summary>
        /// Debug 清楚所有数据
        /// </summary>
        public void DebugClearAllData()
        {
            // Deletes every PlayerPrefs key, not only level data. dataDics in memory stays as it
            // is until it is parsed again.
            PlayerPrefs.DeleteAll();
        }

        #region area

        public static int GetLastAreaID()
        {
            return GetAreaIDByLevelID(GetLastLevel());
        }

        public static int GetLastEnterArea()
        {
            return GetAreaIDByLevelID(GetLastEnterLevel());
        }

        public static int GetLastEnterLevel()
        {
            // Without a saved value this defaults to 1. The result is clamped to GetLastLevel, so
            // a saved 9 with last level 6 returns 6.
            int levelvalue = 1;

            if (PlayerPrefs.HasKey(PlayerPrefsKeys.LastEnterLevel))
            {
                string level = PlayerPrefs.GetString(PlayerPrefsKeys.LastEnterLevel);

                level = StringMyEncode.deEncode(level);

                levelvalue = int.Parse(level);
            }

            if (levelvalue > GetLastLevel())
                levelvalue = GetLastLevel();

            return levelvalue;
        }

        public static int GetAreaIDByLevelID(int levelID)
        {
            // The area whose level range holds levelID; a level outside every range falls back to
            // the last area.
            foreach (System.Collections.DictionaryEntry cell in DataTable.GetFubenArea())
            {
                Tab_FubenArea area = cell.Value as Tab_FubenArea;

                // Both range ends are inclusive.
                if (area.cityidbegin <= levelID && levelID <= area.cityidend)
                {
                    return (int)cell.Key;
                }
            }

            return DataTable.GetFubenArea().Count;
        }
        #endregion
    }
}
