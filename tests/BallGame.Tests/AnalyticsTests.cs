// Issue 9: analytics (services.md §1a, §3 M-A1): AnalyticsManager hands its Record* calls to UMengAnalyticsInterface,
// which reaches the UMeng stand-in (Umeng.Analytics.Calls): start, level begin and finish, props used, gems.
using System.Collections.Generic;
using System.Linq;
using BallGame;
using UnityEngine;
using Xunit;
using static Session;

public class AnalyticsTests
{
    const string Bar = "Windows/GameWindow/PropsBar/";

    // The calls UMeng got since `from` hold `expected` in this order.
    static void Sent(int from, params string[] expected)
    {
        List<string> calls = Umeng.Analytics.Calls.Skip(from).ToList();
        int at = 0;
        foreach (string e in expected)
        {
            int i = calls.IndexOf(e, at);
            Assert.True(i >= 0, e + " not sent after the earlier ones; UMeng got:\n" + string.Join("\n", calls));
            at = i + 1;
        }
    }

    [Fact]
    public void StartLevelBeginAndWinReachUmeng() => Isolated.Run(typeof(AnalyticsTests), nameof(StartAndWin));

    static void StartAndWin()
    {
        var s = new Session();
        Sent(0, "Analytics.StartWithAppKeyAndChannelId(" + BallGameDefine.AppID + "," + (int)BallGameDefine.CurrentChannel + ")",
            "Analytics.UpdateOnlineConfig()", "Analytics.SetLogEnabled(False)",
            "Analytics.Event(2)", "GA.ProfileSignIn(" + BallGameDefine.UUID + ")");

        int n = Umeng.Analytics.Calls.Count;
        s.Play(1);
        Sent(n, "GA.StartLevel(1)");

        n = Umeng.Analytics.Calls.Count;
        for (int i = 0; i < 15 && !M.mIsGameEnding; i++) s.Drag(s.Ids(s.Chain(3)));
        s.Wait(5);
        Assert.True(s.Find("Windows/GameWindow/WidgetRoot/ClearingWidget/Level_Success").activeInHierarchy);
        Sent(n, "GA.FinishLevel(1)", "GA.SetUserLevel(2)", "Analytics.Event(13,{})", "Analytics.Event(3,{},2)", "Analytics.Event(11,{},1)");
        s.AssertNoErrors();
    }

    // A bomb used on a ball, then one bought back with gems in the level.
    [Fact]
    public void PropUsedAndGemsSpentReachUmeng() => Isolated.Run(typeof(AnalyticsTests), nameof(PropAndGems));

    static void PropAndGems()
    {
        var s = new Session();
        Game.DataPool.IncreaseProps(BallGamePropsType.Props_Bomb, 1);
        s.Play(1);

        int n = Umeng.Analytics.Calls.Count;
        s.Tap(Bar + "2");
        s.Drag(s.Balls().First(p => p.Value is GeneralBall && Mathf.Abs(p.Value.transform.position.x) < 3f).Key);
        Sent(n, "Analytics.Event(5,1)", "GA.Use(" + (int)AnalyticsTool.PropsType.Bomb_Props + ",1,0)", "Analytics.Event(8,{},0)");

        n = Umeng.Analytics.Calls.Count;
        s.Tap(Bar + "2/Buy");
        s.Tap("Widgets/PropShopBox/BuyBtn");
        Sent(n, "Analytics.Event(8,{},1)", "Analytics.Event(10,{},5)");
        s.AssertNoErrors();
    }
}
