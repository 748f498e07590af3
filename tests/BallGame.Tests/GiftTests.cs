// Issue 8: the map's gift packs: their buttons, countdowns, festival window and purchase.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using BallGame;
using Framework.Event;
using UnityEngine;
using Xunit;
using static Session;

public class GiftTests
{
    const string Grid = "Windows/MapWindow/GiftGrid/";

    [Fact]
    public void PackButtonsOpenTheirPacksAndFestivalShowsOnlyInItsWindow() => Isolated.Run(typeof(GiftTests), nameof(Buttons));

    static void Buttons()
    {
        // Map() taps start, so the gift grid is on screen.
        var s = new Session().Map();
        // The grid buttons share one GiftBagWidget; each sets its title and shows its own content
        // child, and the content name is the failure message.
        foreach (var (button, name, content) in new[] {
            ("rightGiftBtn", "New Player Pack", "NewPlayerBag"), ("richFriendDouble", "Level Pack", "ShuangWanBag"),
            ("surprisePack", "Surprise Pack", "SurpriseBag"), ("richFriendDiscount", "Value Pack", "ChaoZhiBag") })
        {
            s.Tap(Grid + button);
            Assert.Equal(name, s.Get<UILabel>("Widgets/GiftBagWidget/Name").text);
            Assert.True(s.Find("Widgets/GiftBagWidget/Content/" + content).activeSelf, content);
        }
        // gift.txt puts the festival pack in 1-15 Feb; MapWindow compares with DateTime.Now itself.
        DateTime now = DateTime.Now;
        Assert.Equal(now.Month == 2 && now.Day <= 15, s.Find(Grid + "limitDiscount").activeSelf);
        s.AssertNoErrors();
    }

    // The countdown runs 3 days from the stored first-show date; a date 3 days minus 4 s ago ends 4 s from now.
    [Fact]
    public void CountdownLabelsTickAndHideWhenTheyEnd() => Isolated.Run(typeof(GiftTests), nameof(Countdown));

    static void Countdown()
    {
        var s = new Session().Map();
        // A fresh countdown starts near 3 days and shows hours first, so 72 hours less a moment
        // reads 71.
        Assert.StartsWith("71", s.Get<UILabel>(Grid + "rightGiftBtn/Timer").text);

        // At 10:00:00 this gives 10:00:04 three days back, so the pack ends at 10:00:04 today.
        DateTime d = DateTime.Now.AddDays(-3).AddSeconds(4);
        PlayerPrefs.SetString(PlayerPrefsKeys.ShowGiftBagDate,
            StringMyEncode.encode(d.Year + "-" + d.Month + "-" + d.Day + "-" + d.Hour + "-" + d.Minute + "-" + d.Second));
        // Area button 0 brings back the start window; starting again shows the map after the
        // stored date changed.
        s.Tap("Windows/MapWindow/mapAreaBtn/0");
        s.Tap("Windows/StartWindow/startBtn");

        var seen = new HashSet<string>();
        var clock = Stopwatch.StartNew();
        // Polls until the timer hides, capped at 10 s of real time; the sleep lets real seconds
        // pass, since the countdown reads DateTime.Now, and Wait runs the game's frames.
        while (s.Find(Grid + "rightGiftBtn/Timer").activeSelf && clock.Elapsed.TotalSeconds < 10)
        {
            // Spaces become colons, so every frame's text is kept in one form.
            seen.Add(s.Get<UILabel>(Grid + "rightGiftBtn/Timer").text.Replace(' ', ':'));
            Thread.Sleep(200);
            s.Wait(0.1f);
        }
        // Seeing both of the last two seconds shows the label ticked down rather than jumping to
        // the end.
        Assert.Contains("00:00:01", seen);
        Assert.Contains("00:00:02", seen);
        Assert.False(s.Find(Grid + "rightGiftBtn/Timer").activeSelf);
        Assert.False(s.Find(Grid + "richFriendDouble/Timer").activeSelf);
    }

    [Fact]
    public void BuyingAPackCreditsItOnlyOnSuccessAndHidesItsButton() => Isolated.Run(typeof(GiftTests), nameof(Buy));

    static void Buy()
    {
        var s = new Session().Map();
        int opened = 0;
        // Counts GiftBagOpend events, so a single event proves the unpaid answer raised none.
        Game.EventMgr.RegisterEventHandler(EventDefine.GiftBagOpend, (e, p) => opened++);
        s.Tap(Grid + "rightGiftBtn");

        // The stand-in answers unpaid: the notice, nothing credited, the pack stays open.
        s.Tap("Widgets/GiftBagWidget/BuyButton");
        Assert.Equal("008", CmBillingAndroid.LastBillingIndex);
        Assert.NotNull(s.Find("Boxes/NoticeBox"));
        // 20 is a fresh game's gem count, unchanged while unpaid.
        Assert.Equal(20, Game.DataPool.DiamondCount);
        s.Tap("Boxes/NoticeBox/OK");

        // Paid: gift 101 gives 50 gems and 2 each of props 1, 2, 3; the button goes.
        Answer("1");
        // Answer sends "008|1" to the object and method the purchase named; the wait gives the
        // game frames to handle it.
        s.Wait(1.5f);
        // 20 + 50 = 70.
        Assert.Equal(70, Game.DataPool.DiamondCount);
        foreach (var prop in new[] { BallGamePropsType.Props_Cross, BallGamePropsType.Props_Bomb, BallGamePropsType.Props_Color })
            Assert.Equal(2, Game.DataPool.GetPropsCountByType(prop));
        Assert.Equal(1, opened);
        Assert.False(s.Find(Grid + "rightGiftBtn").activeSelf);
        Assert.Null(s.Find("Widgets/GiftBagWidget"));
        // The gain display shows the pack's icon and a count.
        Assert.Equal("gift_newplayer", s.Get<UISprite>("Widgets/GainShow/Icon").spriteName);
        Assert.True(s.Find("Widgets/GainShow/Count").activeSelf);
    }
}
