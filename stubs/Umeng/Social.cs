// Stand-in for the UMeng Social plugin (global Social and Platform, as in the plugin): settings are ignored and
// a share never succeeds: the callback gets a non-200 code. Shares are recorded in Social.Shares.
using System.Collections.Generic;

public enum Platform { WEIXIN_CIRCLE }

public static class Social
{
    public delegate void ShareDelegate(Platform platform, int stCode, string errorMsg);

    public static readonly List<string> Shares = new List<string>();

    public static void SetAppKey(string appKey) { }
    public static void SetWechatAppIdAndSecret(string appId, string secret) { }
    public static void SetTargetUrl(string url) { }

    public static void DirectShare(Platform platform, string text, string imagePath, ShareDelegate callback)
    {
        Shares.Add(platform + "|" + text + "|" + imagePath);
        callback?.Invoke(platform, 40000, "share is not available");
    }
}
