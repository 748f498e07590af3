// Stand-in for the UMeng game-analytics plugin (Umeng.Analytics, Umeng.GA): every call is recorded in
// Analytics.Calls as text, e.g. "GA.StartLevel(3)" or "Analytics.Event(11,{a=1},5)"; no online config.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Umeng
{
    public class Analytics
    {
        public static readonly List<string> Calls = new List<string>();

        protected static void Record(string name, params object[] args) =>
            Calls.Add(name + "(" + string.Join(",", args.Select(Text)) + ")");

        static string Text(object o)
        {
            if (o is Dictionary<string, string> d) return "{" + string.Join(",", d.Select(p => p.Key + "=" + p.Value)) + "}";
            if (o is System.Enum e) return System.Convert.ToInt32(e).ToString(CultureInfo.InvariantCulture);
            return System.Convert.ToString(o, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Always null here; the plugin's properties give the app key and channel that were set at
        /// start.
        /// </summary>
        public static string AppKey => null;
        public static string ChannelId => null;

        public static void StartWithAppKeyAndChannelId(string appKey, string channelId) => Record("Analytics.StartWithAppKeyAndChannelId", appKey, channelId);
        public static void UpdateOnlineConfig() => Record("Analytics.UpdateOnlineConfig");
        public static void SetLogEnabled(bool value) => Record("Analytics.SetLogEnabled", value);
        /// <summary>
        /// Records the call and returns null without any lookup; the plugin returns the online
        /// parameter fetched for the key.
        /// </summary>
        public static string GetConfigParamForKey(string key) { Record("Analytics.GetConfigParamForKey", key); return null; }

        public static void Event(string eventId) => Record("Analytics.Event", eventId);
        public static void Event(string eventId, string label) => Record("Analytics.Event", eventId, label);
        public static void Event(string eventId, Dictionary<string, string> attributes) => Record("Analytics.Event", eventId, attributes);
        public static void Event(string eventId, Dictionary<string, string> attributes, int value) => Record("Analytics.Event", eventId, attributes, value);

        public static void onPause() => Record("Analytics.onPause");
        public static void onResume(string appKey, string channelId) => Record("Analytics.onResume", appKey, channelId);
        public static void onKillProcess() => Record("Analytics.onKillProcess");
    }

    public class GA : Analytics
    {
        public enum BonusSource { Source0 = 0, Source1 = 1, Source2 = 2, Source3 = 3, Source4 = 4, Source5 = 5 }

        public static void ProfileSignIn(string userId) => Record("GA.ProfileSignIn", userId);
        public static void ProfileSignIn(string userId, string provider) => Record("GA.ProfileSignIn", userId, provider);
        public static void Bonus(string item, int amount, double price, BonusSource source) => Record("GA.Bonus", item, amount, price, source);
        public static void Buy(string item, int amount, double price) => Record("GA.Buy", item, amount, price);
        public static void Use(string item, int amount, double price) => Record("GA.Use", item, amount, price);
        public static void StartLevel(string level) => Record("GA.StartLevel", level);
        public static void FinishLevel(string level) => Record("GA.FinishLevel", level);
        public static void FailLevel(string level) => Record("GA.FailLevel", level);
        public static void SetUserLevel(int level) => Record("GA.SetUserLevel", level);
    }
}
