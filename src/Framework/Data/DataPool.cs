/*
 * Keeps the player's saved state in memory: diamond balance, a count per prop type, the trial
 * level, a flag for the trial level and config strings from the analytics service. Values are
 * stored in PlayerPrefs as encoded strings. Init loads them once at start; on a first run it first
 * seeds the saved data. Diamond and prop changes are written back at once, and prop changes all
 * pass through UpdateProps, which records analytics, fires a refresh event and saves every count.
 * Static helpers read star thresholds and shop rows, picking the shop row by channel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Framework;
using Framework.Data;
using Framework.Event;
using Framework.UI;
using Framework.Life;
using BallGame;
using Umeng;

namespace Framework.Data
{
    /// <summary>
    /// One instance serves as the shared pool; IsNeedVersionUpdate reads it through Game.DataPool.
    /// </summary>
    public class DataPool
    {
        public LevelDataManager m_LevelDataManager;
        /// <summary>
        /// Init sets this field directly, so loading the saved balance fires no event and records
        /// no analytics, unlike the DiamondCount setter.
        /// </summary>
        private int m_DiamondCount;
        public LifeManager m_LifeMng;
        /// <summary>
        /// Saved as the values joined by '|' in enumeration order, then read back by position as
        /// type values 1 through 7, so that order must match those values.
        /// </summary>
        public Dictionary<BallGamePropsType, int> m_PropsCount;
        public int m_nTrialSpaceLevel;
        public bool m_bSucceedTryFaceLevel;
        public string m_strConfigVersion;
        public string m_APKInUrl;
        public string m_APKOutUrl;
        public string m_APKPackageUrl;

        public DataPool()
        {
            m_LevelDataManager = new LevelDataManager();
            m_LifeMng = new LifeManager();
            m_PropsCount = new Dictionary<BallGamePropsType, int>();
        }

        public int DiamondCount
        {
            get
            {
                return m_DiamondCount;
            }

            set
            {
                // The event is queued and reaches its listeners at the next event update, after the
                // field changes, so they read the new balance; the recorded value is the new one.
                Game.EventMgr.Fire(EventDefine.DiamondCountChanged);
                AnalyticsManager.Instance.RecordEventWithArgsAndValue(((int)UMengAnalyticsInterface.SupportEvent.Remain_Gems).ToString(), new Dictionary<string, string>(), value);
                m_DiamondCount = value;
                // Every assignment writes the encoded balance to PlayerPrefs straight away.
                PlayerPrefs.SetString(PlayerPrefsKeys.DiamondCount, StringMyEncode.encode(m_DiamondCount.ToString()));
            }
        }

        /// <summary>
        /// Call once per instance, before reading props: PreparePropData fills the dictionary with
        /// Add, which throws on a key that is already present.
        /// </summary>
        public void Init()
        {
            m_nTrialSpaceLevel = 0;
            // An absent ORDER_KEY marks a first run. PreparePropCount then sets it to an empty
            // string, so later starts skip the seeding.
            if (!PlayerPrefs.HasKey(PlayerPrefsKeys.ORDER_KEY))
            {
                // This must run before PreparePropData and the diamond check below. It saves seven
                // zero counts and writes a starting balance of 20, so the key check further down
                // finds the key and leaves the balance at 20.
                PreparePropCount();
            }
            m_LevelDataManager.Init();
            m_LifeMng.Init();
            PreparePropData();
            if (!PlayerPrefs.HasKey(PlayerPrefsKeys.DiamondCount))
            {
                PlayerPrefs.SetString(PlayerPrefsKeys.DiamondCount, StringMyEncode.encode("0"));
            }
            // int.Parse throws if the decoded text is not an integer.
            m_DiamondCount = int.Parse(StringMyEncode.deEncode(PlayerPrefs.GetString(PlayerPrefsKeys.DiamondCount)));
            if (LevelDataManager.GetLastLevel() > 10)
            {
                if (!PlayerPrefs.HasKey(PlayerPrefsKeys.ACTIVITY_RECORD))
                {
                    PlayerPrefs.SetString(PlayerPrefsKeys.ACTIVITY_RECORD, StringMyEncode.encode("0|0"));
                }
                string data = StringMyEncode.deEncode(PlayerPrefs.GetString(PlayerPrefsKeys.ACTIVITY_RECORD));
                string[] _tempArray = data.Split('|');
                // The record holds "month|day". The "0|0" default never matches a real month (1 to
                // 12), so the first Init past level 10 always sets the flag.
                int _tempMonth = int.Parse(_tempArray[0]);
                int _tempDay = int.Parse(_tempArray[1]);

                DateTime _tempTime = DateTime.Now;
                // The flag is set if the month or the day differs from the saved record, using
                // local time. For example, a record of "3|14" checked on March 15 sets it through
                // the day branch. The year is not stored, so the same month and day a year later
                // does not set it.
                if (_tempTime.Month != _tempMonth)
                {
                    PlayerPrefs.SetString(PlayerPrefsKeys.SHOW_SPECIAL_ITEM, StringMyEncode.encode("WML"));
                }
                else if(DateTime.Now.Day != _tempDay)
                {
                    PlayerPrefs.SetString(PlayerPrefsKeys.SHOW_SPECIAL_ITEM, StringMyEncode.encode("WML"));
                }
                // The record is overwritten with today on every qualifying Init, whether or not
                // the flag was set.
                PlayerPrefs.SetString(PlayerPrefsKeys.ACTIVITY_RECORD, StringMyEncode.encode(DateTime.Now.Month.ToString() + "|" + DateTime.Now.Day.ToString()));
            }
            Game.Log(GetLocalVersion());
            // IsNeedVersionUpdate depends on the two URL fields read here, so it returns false
            // until Init has run.
            m_strConfigVersion = Umeng.Analytics.GetConfigParamForKey(BallGameDefine.configVersionKey);
            m_APKInUrl = Umeng.Analytics.GetConfigParamForKey(BallGameDefine.SUVersion);
            m_APKOutUrl = Umeng.Analytics.GetConfigParamForKey(BallGameDefine.SUVersionURL);
            m_APKPackageUrl = Umeng.Analytics.GetConfigParamForKey(BallGameDefine.APKPackageUrl);
        }

        /// <summary>
        /// Returns the version saved under SCVersionSetLocal when one exists, or the built-in
        /// SCVersion otherwise; SetLocalVersion writes that saved value.
        /// </summary>
        public string GetLocalVersion()
        {
            string _temp = BallGameDefine.SCVersion;
            if (PlayerPrefs.HasKey(BallGameDefine.SCVersionSetLocal))
            {
                _temp = PlayerPrefs.GetString(BallGameDefine.SCVersionSetLocal);
            }
            return _temp;
        }

        /// <summary>
        /// Returns -1 when myVersion is higher and 1 when it is lower. For example, "1.2.3" against
        /// "1.3.0" ties on 1, then 2 &lt; 3 gives 1. Only myVersion's parts are walked: "1.2"
        /// against "1.2.5" gives 0, and an otherVersion with fewer parts throws
        /// IndexOutOfRangeException. A part that is not a number throws FormatException.
        /// </summary>
        public static int CompareVersion(string myVersion, string otherVersion)
        {
            string[] myVersionArray = myVersion.Split('.');
            string[] OtherVersionArray = otherVersion.Split('.');
            for (int i = 0; i < myVersionArray.Length; ++i)
            {
                if (int.Parse(myVersionArray[i]) > int.Parse(OtherVersionArray[i]))
                {
                    return -1;
                }
                else if (int.Parse(myVersionArray[i]) < int.Parse(OtherVersionArray[i]))
                {
                    return 1;
                }
            }
            return 0;
        }

        private void SetLocalVersion(string version)
        {
            PlayerPrefs.SetString(BallGameDefine.SCVersionSetLocal, version);
        }

        /// <summary>
        /// True only if a remote version is set, the local version is lower (CompareVersion &gt; 0)
        /// and the second URL is also set.
        /// </summary>
        public bool IsNeedVersionUpdate()
        {
            if (!string.IsNullOrEmpty(Game.DataPool.m_APKInUrl))
            {
                if (CompareVersion(GetLocalVersion(), m_APKInUrl) > 0)
                {
                    if (!string.IsNullOrEmpty(m_APKOutUrl))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Clears the saved diamond keys and saves "0|0|0|0|0|0|0" for the seven types. It then
        /// empties the dictionary so that PreparePropData can Add the same types again without a
        /// duplicate key.
        /// </summary>
        private void PreparePropCount()
        {
            PlayerPrefs.DeleteKey(PlayerPrefsKeys.CURRENT_DIAMOND_COUNT);
            PlayerPrefs.DeleteKey(PlayerPrefsKeys.ORDER_KEY);
            PlayerPrefs.DeleteKey(PlayerPrefsKeys.LAST_DIAMOND_COUNT);
            PlayerPrefs.DeleteKey(PlayerPrefsKeys.DiamondCount);
            PlayerPrefs.SetString(PlayerPrefsKeys.ORDER_KEY, string.Empty);
            m_PropsCount = new Dictionary<BallGamePropsType, int>();
            m_PropsCount.Add(BallGamePropsType.Props_Cross,0);
            m_PropsCount.Add(BallGamePropsType.Props_Bomb, 0);
            m_PropsCount.Add(BallGamePropsType.Props_Color, 0);
            m_PropsCount.Add(BallGamePropsType.Props_Refresh, 0);
            m_PropsCount.Add(BallGamePropsType.Props_NewHammer, 0);
            m_PropsCount.Add(BallGamePropsType.Props_AddTimes, 0);
            m_PropsCount.Add(BallGamePropsType.Props_AddLife, 0);
            SavePropCount();
            m_PropsCount.Clear();
            PlayerPrefs.SetString(PlayerPrefsKeys.DiamondCount, StringMyEncode.encode("20"));
        }

        private void PreparePropData()
        {
            if (PlayerPrefs.HasKey(PlayerPrefsKeys.PropCount))
            {
                string _data = StringMyEncode.deEncode(PlayerPrefs.GetString(PlayerPrefsKeys.PropCount));
                string[] _dataArray = _data.Split('|');
                int _index;
                int _nCount;
                for (_index = 1; _index <= 7; _index++)
                {
                    _nCount = 0;
                    // Missing positions default to 0 and negative counts are raised to 0. For
                    // example, a saved "3|-2" loads type 1 as 3 and types 2 to 7 as 0. Entries
                    // past the seventh are ignored.
                    if (_dataArray.Length >= _index)
                    {
                        _nCount = int.Parse(_dataArray[_index - 1]);
                        if (_nCount < 0)
                        {
                            _nCount = 0;
                        }
                    }

                    m_PropsCount.Add((BallGamePropsType)_index, _nCount);
                }
            }
            else
            {
                // With no saved record, every type starts at zero and that state is saved at once.
                m_PropsCount = new Dictionary<BallGamePropsType, int>();
                m_PropsCount.Add(BallGamePropsType.Props_Cross, 0);
                m_PropsCount.Add(BallGamePropsType.Props_Bomb, 0);
                m_PropsCount.Add(BallGamePropsType.Props_Color, 0);
                m_PropsCount.Add(BallGamePropsType.Props_Refresh, 0);
                m_PropsCount.Add(BallGamePropsType.Props_NewHammer, 0);
                m_PropsCount.Add(BallGamePropsType.Props_AddTimes, 0);
                m_PropsCount.Add(BallGamePropsType.Props_AddLife, 0);
                SavePropCount();
            }
        }


        public void IncreaseProps(Dictionary<BallGamePropsType, int> data)
        {
            foreach (KeyValuePair<BallGamePropsType, int> keyValue in data)
            {
                IncreaseProps(keyValue.Key, keyValue.Value);
            }
        }

        /// <summary>
        /// A negative amount is clamped to 0, so this can never lower a count. GetPropsCountByType
        /// adds a missing type instead of throwing.
        /// </summary>
        public void IncreaseProps(BallGamePropsType type, int number)
        {
            if (number < 0)
            {
                number = 0;
            }
            UpdateProps(type, (GetPropsCountByType(type) + number));
        }

        public void UseProps(BallGamePropsType type)
        {
            // This indexes the dictionary directly, so an absent type throws KeyNotFoundException.
            // The decrement has no lower bound here; a negative value saved this way loads back as
            // 0 in PreparePropData.
            UpdateProps(type,m_PropsCount[type] -1 );
        }

        /// <summary>
        /// Sets an absolute count. An unknown type is first added with 0 and logged. Only Bomb,
        /// Color and Cross set a props type for analytics; the other types skip straight to the
        /// store, event and save.
        /// </summary>
        public void UpdateProps(BallGamePropsType type, int count)
        {
            if (!m_PropsCount.ContainsKey(type))
            {
                m_PropsCount.Add(type, 0);
                Game.LogError("Props Not Found");
            }
            AnalyticsTool.PropsType _propsType = AnalyticsTool.PropsType.None;
            UMengAnalyticsInterface.SupportEvent _event = UMengAnalyticsInterface.SupportEvent.Start;
            if (type == BallGamePropsType.Props_Bomb)
            {
                _event = UMengAnalyticsInterface.SupportEvent.Remain_Props_Bomb;
                _propsType = AnalyticsTool.PropsType.Bomb_Props;
            }
            else if (type == BallGamePropsType.Props_Color)
            {
                _event = UMengAnalyticsInterface.SupportEvent.Remain_Props_Color;
                _propsType = AnalyticsTool.PropsType.Color_Props;
            }
            else if (type == BallGamePropsType.Props_Cross)
            {
                _event = UMengAnalyticsInterface.SupportEvent.Remain_Props_Cross;
                _propsType = AnalyticsTool.PropsType.Cross_Props;
            }
            if (_propsType != AnalyticsTool.PropsType.None)
            {
                // Any drop counts as a single use, whatever its size. Going from 3 to 2 records 1,
                // and going from 3 to 0 also records 1. A rise records no use.
                if (m_PropsCount[type] > count)
                {
                    // Uses are not recorded while the game window is active and the game state is
                    // a guide level.
                    if (Game.UI.GetActivedWinName() != UINames.GameWindow
                        || !BallGameManager.Instance.mIsGuideLevel)
                    {
                        AnalyticsManager.Instance.RecordUse(_propsType, 1, 0d);
                    }
                }
                // The new remaining count is recorded on every change to these three types, rises
                // included.
                AnalyticsManager.Instance.RecordEventWithArgsAndValue(((int)_event).ToString(), new Dictionary<string, string>(), count);
            }
            m_PropsCount[type] = count;
            Game.EventMgr.Fire(EventDefine.BallGameRefreshPropsCount);
            // Every type's count is saved on each change, not just the one that changed.
            SavePropCount();
        }

        /// <summary>
        /// A missing type is inserted with 0 and logged, so this lookup never throws.
        /// </summary>
        public int GetPropsCountByType(BallGamePropsType type)
        {
            if (!m_PropsCount.ContainsKey(type))
            {
                m_PropsCount.Add(type, 0);
                Game.LogError("Props Not Found");
            }
            return m_PropsCount[type];
        }

        private void SavePropCount()
        {
            string _tempString=string.Empty;
            foreach(KeyValuePair<BallGamePropsType,int> data in m_PropsCount)
            {
                _tempString = _tempString + data.Value + "|";
            }
            // Drops the trailing '|'. This needs at least one entry: with an empty dictionary,
            // Substring gets a length of -1 and throws.
            _tempString = _tempString.Substring(0, _tempString.Length - 1);
            PlayerPrefs.SetString(PlayerPrefsKeys.PropCount, StringMyEncode.encode(_tempString));

        }

        /// <summary>
        /// Returns the level's three star thresholds, in index order 0, 1, 2, from its FubenCity
        /// row.
        /// </summary>
        public static List<int> GetLevelThreeStarScore(int level)
        {
            List<int> _result = new List<int>();
            Tab_FubenCity _tempCity = DataTable.GetFubenCityByID(level);
            _result.Add(_tempCity.GetScorebyIndex(0));
            _result.Add(_tempCity.GetScorebyIndex(1));
            _result.Add(_tempCity.GetScorebyIndex(2));
            return _result;
        }

        public static int GetDiamondPriceOfProps(BallGamePropsType type) {
            // The prop type is cast straight to ShopTabItem, so the two enums must share numeric
            // values.
            Tab_Shop _data = GetShopTab(BallGameDefine.CurrentChannel, (BallGameDefine.ShopTabItem)type);
            if (null != _data)
                return _data.price_diamond;
		return 9999;
        }

        public static Tab_Shop GetShopTab(BallGameDefine.ShopTabItem tab) {
            return GetShopTab(BallGameDefine.CurrentChannel,tab);
        }

        static Tab_Shop GetShopTab(BallGameDefine.ChannelEnum channel,BallGameDefine.ShopTabItem tab)
        {
            // The row id is the channel's base value plus the tab's enum value. For example, a
            // base of B and a tab value of 3 give id B + 3.
            int _id = BallGameDefine.ChannelRewardValues[(int)channel] + (int)tab;
            Tab_Shop _result = DataTable.GetShopByID(_id);
            if (null != _result)
            {
                return _result;
            }
            // A missing row is logged and returns null; callers return a fallback value instead.
            Game.LogError("No This ShopTab : " + channel + " -> " + tab );
            return null;
        }

        static Tab_Shop GetChannelShopTabOpenActivity(BallGameDefine.ShopTabItem tab, BallGameDefine.CarrierType type)
        {
            BallGameDefine.ChannelEnum _channel;
            // Any carrier not matched below falls back to the ChinaTelecom_Pl channel.
            switch (type)
            {
                case BallGameDefine.CarrierType.ChinaMobile:
                    _channel = BallGameDefine.ChannelEnum.ChinaMobile_He;
                    break;
                case BallGameDefine.CarrierType.ChinaTelecom_Pl:
                    _channel = BallGameDefine.ChannelEnum.ChinaTelecom_Pl;
                    break;
                case BallGameDefine.CarrierType.ChinaUnicom_Wo:
                    _channel = BallGameDefine.ChannelEnum.ChinaUnicom_Wo;
                    break;
                default:
                    _channel = BallGameDefine.ChannelEnum.ChinaTelecom_Pl;
                    break;
            }
            return GetShopTab(_channel, tab);
        }

        public static string GetPayGoodID(BallGameDefine.ShopTabItem tab)
        {
            Tab_Shop _data = null;
            _data = GetShopTab(tab);
            if (null != _data)
                return _data.pay_code.Replace("|",string.Empty);
            else
                return string.Empty;
        }
    }
}
