// Issue 9: the lives popup from the map's life button (ui.md §1.3): the countdown to the next life, an AddLife
// prop for +1 life (the "full" notice at 5), buying one through carrier billing or with gems.
using BallGame;
using Framework.Data;
using UnityEngine;
using Xunit;
using static Session;

public class AddLifeTests
{
    const string W = "Widgets/AddLifeWidget/";

    // A fresh game at the map with `lives` lives, the last one lost 125 s ago (LifeManager reads real time).
    static Session AtMap(int lives)
    {
        var s = new Session();
        StoreLives(lives, 125 / 60.0);
        Game.DataPool.m_LifeMng.Init();
        s.Tap("Windows/StartWindow/startBtn");
        return s;
    }

    [Fact]
    public void CountdownAndAddLifePropUpToFiveThenFullNotice() => Isolated.Run(typeof(AddLifeTests), nameof(UseProp));

    static void UseProp()
    {
        var s = AtMap(4);
        s.Tap("Windows/MapWindow/mapLifeBtn");
        Assert.Equal("4/5", s.Get<UILabel>(W + "_LifeLabel").text);
        Assert.Matches("^27:5[0-5]$", s.Get<UILabel>(W + "_ClockImage/_EffTimerUnderClock/_CountDownLbl").text);
        Assert.True(s.Find(W + "_NoBombHelp").activeSelf);
        Assert.False(s.Find(W + "_AddBtn").activeSelf);
        s.Tap(W + "_NoticeBox");
        Assert.Null(s.Find("Widgets/AddLifeWidget"));

        Game.DataPool.IncreaseProps(BallGamePropsType.Props_AddLife, 2);
        s.Tap("Windows/MapWindow/mapLifeBtn");
        Assert.Equal("2", s.Get<UILabel>(W + "_BombNumLabel").text);
        s.Tap(W + "_AddBtn");
        Assert.Equal("5/5", s.Get<UILabel>(W + "_LifeLabel").text);
        Assert.Equal("1", s.Get<UILabel>(W + "_BombNumLabel").text);
        Assert.Equal(5, Game.DataPool.m_LifeMng.GetLife());
        Assert.Equal("5", StringMyEncode.deEncode(PlayerPrefs.GetString(PlayerPrefsKeys.life)));
        Assert.False(s.Find(W + "_ClockImage/_EffTimerUnderClock").activeSelf);
        Assert.False(s.Find(W + "_ClockImage/_EffTimerUnderClock/_CountDownLbl").activeInHierarchy);

        // at 5 lives the prop is kept and the "full" notice opens
        s.Tap(W + "_AddBtn");
        Assert.Equal(1, Game.DataPool.GetPropsCountByType(BallGamePropsType.Props_AddLife));
        Assert.Equal("Your lives are already full.", s.Get<UILabel>("Boxes/NoticeBox/Text").text);
        s.Tap("Boxes/NoticeBox/OK");
        Assert.Null(s.Find("Boxes/NoticeBox"));
        s.AssertNoErrors();
    }

    [Fact]
    public void ClockBuysThroughBillingBelowThePriceElseWithGems() => Isolated.Run(typeof(AddLifeTests), nameof(Buy));

    static void Buy()
    {
        var s = AtMap(2);
        Game.DataPool.DiamondCount = 9;
        s.Tap("Windows/MapWindow/mapLifeBtn");
        s.Tap(W + "_ClockImage");
        Assert.Equal("prop_addlife", s.Get<UISprite>(W + "Root/BuyConfirm/Icon").spriteName);
        s.Tap(W + "Root/BuyConfirm/Buy");
        Assert.Equal("007", CmBillingAndroid.LastBillingIndex);
        s.Tap("Boxes/NoticeBox/OK");

        Game.DataPool.DiamondCount = 25;
        s.Tap(W + "_ClockImage");
        Assert.Null(s.Find(W + "Root/BuyConfirm"));
        s.Tap(W + "Root/PropShopBox/BuyBtn");
        Assert.Equal("2", s.Get<UILabel>(W + "_BombNumLabel").text);
        Assert.True(s.Find(W + "_AddBtn").activeSelf);
        Assert.DoesNotContain(EngineHost.Logs, l => l.Type == LogType.Exception);
    }
}
