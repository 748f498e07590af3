// Issue 8: the shop's gem tab (carrier billing), its prop tab (gems), and what the billing answers do.
using BallGame;
using Xunit;
using static Session;

public class ShopTests
{
    /// <summary>
    /// Path to the PropShopBox that the shop opens over its prop panel.
    /// </summary>
    const string Box = "Widgets/ShopWidget/Root/PropShopBox/";

    [Fact]
    public void GemTabBuysThroughBillingAndCreditsOnlyOnSuccess() => Isolated.Run(typeof(ShopTests), nameof(GemTab));

    static void GemTab()
    {
        var s = new Session().Map();
        s.Tap("Windows/MapWindow/gemBuyBtn");
        Assert.Equal("X200", s.Get<UILabel>("Widgets/ShopWidget/GemPanel/Gem_200/Count").text);
        s.Tap("Widgets/ShopWidget/GemPanel/Gem_50/Icon");
        Assert.Equal("5.00", s.Get<UILabel>("Widgets/ShopWidget/Root/BuyConfirm/Price").text);
        // 55 is the 50 gems plus the 5 given with them.
        Assert.Equal("55", s.Get<UILabel>("Widgets/ShopWidget/Root/BuyConfirm/CountTips/TotalCount").text);

        // The stand-in answers unpaid: the notice shows, the confirm closes, nothing is credited.
        s.Tap("Widgets/ShopWidget/Root/BuyConfirm/Buy");
        // The billing call records the good's index, the object that receives the answer, and the
        // method it calls on that object, here on the BuyConfirm clone.
        Assert.Equal("012", CmBillingAndroid.LastBillingIndex);
        Assert.Equal("BuyConfirm(Clone)", CmBillingAndroid.LastBillingObject);
        Assert.Equal("OnChinaMobileHePayFinished", CmBillingAndroid.LastBillingMethod);
        Assert.Equal("Payment failed. Please try again later.", s.Get<UILabel>("Boxes/NoticeBox/Text").text);
        Assert.Null(s.Find("Widgets/ShopWidget/Root/BuyConfirm"));
        // An unpaid answer leaves the 20 starting gems untouched.
        Assert.Equal(20, Game.DataPool.DiamondCount);
        s.Tap("Boxes/NoticeBox/OK");
        Assert.Null(s.Find("Boxes/NoticeBox"));

        // Paid: 50 + 5 gems, the shop closes and GainShow shows the count once its animation ran.
        s.Tap("Widgets/ShopWidget/GemPanel/Gem_50/Icon");
        // A paid answer credits 55 gems, so 20 + 55 = 75.
        Answer("1");
        s.Wait(1.5f);
        Assert.Equal(75, Game.DataPool.DiamondCount);
        Assert.Equal("75", s.Get<UILabel>("Windows/MapWindow/DiamondText").text);
        Assert.Null(s.Find("Widgets/ShopWidget"));
        Assert.True(s.Find("Widgets/GainShow/Count").activeSelf);
        Assert.Equal("55", s.Get<UILabel>("Widgets/GainShow/Count").text);
        s.Tap("Widgets/GainShow");
        Assert.Null(s.Find("Widgets/GainShow"));
    }

    // Cancelled (3): the confirm stays, no notice; "none" (0): closed with the notice.
    [Fact]
    public void BillingCancelKeepsConfirmAndNoneShowsNotice() => Isolated.Run(typeof(ShopTests), nameof(CancelAndNone));

    static void CancelAndNone()
    {
        var s = new Session().Map();
        s.Tap("Windows/MapWindow/gemBuyBtn");
        s.Tap("Widgets/ShopWidget/GemPanel/Gem_20/Icon");
        s.Tap("Widgets/ShopWidget/Root/BuyConfirm/Buy");
        s.Tap("Boxes/NoticeBox/OK");
        // The first Buy ended unpaid and closed the confirm, so the pack is opened again before
        // the answers below are sent.
        s.Tap("Widgets/ShopWidget/GemPanel/Gem_20/Icon");

        // Both answers go to the same open confirm. The cancel leaves it in place for the none
        // answer to close.
        Answer("3");
        s.Wait(0.5f);
        Assert.NotNull(s.Find("Widgets/ShopWidget/Root/BuyConfirm"));
        Assert.Null(s.Find("Boxes/NoticeBox"));

        Answer("0");
        s.Wait(0.5f);
        Assert.Null(s.Find("Widgets/ShopWidget/Root/BuyConfirm"));
        Assert.NotNull(s.Find("Boxes/NoticeBox"));
        Assert.Equal(20, Game.DataPool.DiamondCount);
    }

    [Fact]
    public void PropTabBuysWithGemsOrOpensPayBoxToGemTab() => Isolated.Run(typeof(ShopTests), nameof(PropTab));

    static void PropTab()
    {
        var s = new Session().Map();
        // Gives one shuffle first, so the panel shows a count that the purchase then adds to.
        Game.DataPool.IncreaseProps(BallGamePropsType.Props_Refresh, 1);
        s.Tap("Windows/MapWindow/propBuyBtn");
        Assert.Equal("prop_refresh", s.Get<UISprite>("Widgets/ShopWidget/PropPanel/4").spriteName);
        Assert.Equal("1", s.Get<UILabel>("Widgets/ShopWidget/PropPanel/4/Num").text);

        // Shuffle costs 10: 20 gems start the count at 2; + and - move it.
        s.Tap("Widgets/ShopWidget/PropPanel/4");
        // At 10 gems each, 20 gems pay for 2, which is where the count starts.
        Assert.Equal("2", s.Get<UILabel>(Box + "Num").text);
        s.Tap(Box + "IncreBtn");
        // Three at 10 each costs 30. The two taps down then bring the count to 1 and the cost to
        // 10.
        Assert.Equal("30", s.Get<UILabel>(Box + "Cost").text);
        s.Tap(Box + "DecreBtn");
        s.Tap(Box + "DecreBtn");
        Assert.Equal("1", s.Get<UILabel>(Box + "Num").text);
        Assert.Equal("10", s.Get<UILabel>(Box + "Cost").text);
        s.Tap(Box + "BuyBtn");
        s.Wait(1.5f);
        // Buying one spends 10 of the 20 gems and raises shuffles from 1 to 2. GainShow shows the
        // 1 bought.
        Assert.Equal(10, Game.DataPool.DiamondCount);
        Assert.Equal(2, Game.DataPool.GetPropsCountByType(BallGamePropsType.Props_Refresh));
        Assert.Equal("2", s.Get<UILabel>("Widgets/ShopWidget/PropPanel/4/Num").text);
        Assert.Equal("1", s.Get<UILabel>("Widgets/GainShow/Count").text);
        s.Tap("Widgets/GainShow");

        // +5 Moves costs 20 but only 10 gems are left: the PayBox; its OK swaps the box for the gem tab.
        s.Tap("Widgets/ShopWidget/PropPanel/6");
        s.Tap(Box + "BuyBtn");
        // The PayBox spends nothing and gives nothing.
        Assert.Equal(10, Game.DataPool.DiamondCount);
        Assert.Equal(0, Game.DataPool.GetPropsCountByType(BallGamePropsType.Props_AddTimes));
        s.Tap("Boxes/PayBox/OK");
        Assert.Null(s.Find("Boxes/PayBox"));
        Assert.Null(s.Find(Box));
        // OK closes both PayBox and PropShopBox and switches the shop to its gem panel.
        Assert.True(s.Find("Widgets/ShopWidget/GemPanel").activeSelf);
        Assert.False(s.Find("Widgets/ShopWidget/PropPanel").activeSelf);
        s.AssertNoErrors();
    }

    // The start count is what the gems pay for, held to 1..10; the button past either end is hidden.
    [Fact]
    public void PropShopBoxCountStaysWithinOneToTen() => Isolated.Run(typeof(ShopTests), nameof(CountLimits));

    static void CountLimits()
    {
        var s = new Session().Map();
        s.Tap("Windows/MapWindow/propBuyBtn");
        // With 0 gems the count still starts at 1 and its minus button is hidden. With 1000 gems
        // it stops at 10 and its plus button is hidden.
        foreach (var (gems, count, decre, incre) in new[] { (0, "1", false, true), (1000, "10", true, false) })
        {
            Game.DataPool.DiamondCount = gems;
            s.Tap("Widgets/ShopWidget/PropPanel/1");
            Assert.Equal(count, s.Get<UILabel>(Box + "Num").text);
            Assert.Equal(decre, s.Find(Box + "DecreBtn").activeSelf);
            Assert.Equal(incre, s.Find(Box + "IncreBtn").activeSelf);
            // Closing the box lets the next pass reopen it and read the count from the new gem
            // total.
            s.Tap(Box + "CloseBtn");
        }
    }
}
