// Issue 9: Game.Box (ui.md §1.11): a box opens under the box root with the popup mask, one at a time, and its
// buttons run their callbacks, then close it. The NoticeBox flows (unpaid purchase, lives full) are in AddLifeTests.
using UnityEngine;
using Xunit;

public class BoxTests
{
    const string Shop = "Widgets/AddLifeWidget/Root/PropShopBox/";

    // PropShopBox asks for more gems than owned: the PayBox. Cancel keeps the shop box; OK goes to the gem shop.
    [Fact]
    public void PayBoxFromPropShopOpensOnceCancelKeepsOkOpensGemShop() => Isolated.Run(typeof(BoxTests), nameof(PayBoxFlow));

    static void PayBoxFlow()
    {
        var s = new Session();
        s.Tap("Windows/StartWindow/startBtn");
        s.Tap("Windows/MapWindow/mapLifeBtn");
        s.Tap("Widgets/AddLifeWidget/_ClockImage");
        s.Tap(Shop + "IncreBtn");
        Assert.Equal("30", s.Get<UILabel>(Shop + "Cost").text);
        s.Tap(Shop + "BuyBtn");
        s.Tap(Shop + "BuyBtn");
        Assert.Equal(1, s.Config._Boxes.childCount);
        Assert.Equal("Not enough gems. Get more gems?", s.Get<UILabel>("Boxes/PayBox/Text").text);
        Assert.True(s.Config.PopupMask.activeSelf);

        s.Tap("Boxes/PayBox/Cancel");
        Assert.Equal(0, s.Config._Boxes.childCount);
        Assert.NotNull(s.Find(Shop));
        Assert.Equal(20, Game.DataPool.DiamondCount);

        s.Tap(Shop + "BuyBtn");
        s.Tap("Boxes/PayBox/OK");
        Assert.Equal(0, s.Config._Boxes.childCount);
        Assert.Null(s.Find("Widgets/AddLifeWidget"));
        Assert.True(s.Find("Widgets/ShopWidget/GemPanel").activeSelf);
        Assert.True(s.Config.PopupMask.activeSelf);
        s.AssertNoErrors();
    }

    // Nothing in the game opens the ConfirmBox or the LoadingBox: Game.Box's own calls open them at the map.
    [Fact]
    public void ConfirmAndLoadingBoxesThroughGameBox() => Isolated.Run(typeof(BoxTests), nameof(ConfirmAndLoading));

    static void ConfirmAndLoading()
    {
        var s = new Session();
        s.Tap("Windows/StartWindow/startBtn");
        Assert.False(s.Config.PopupMask.activeSelf);
        string ran = "";
        foreach (string button in new[] { "Sure", "Cancel" })
        {
            Game.Box.ShowConfirmBox("Quit?", () => ran += "sure ", () => ran += "cancel ");
            Game.Box.ShowLoadingBox();
            s.Wait(0.5f);
            Assert.Equal(1, s.Config._Boxes.childCount);
            Assert.Equal("Quit?", s.Get<UILabel>("Boxes/ConfirmBox/Tip").text);
            Assert.True(s.Config.PopupMask.activeSelf);
            s.Tap("Boxes/ConfirmBox/" + button);
            Assert.Equal(0, s.Config._Boxes.childCount);
            Assert.False(s.Config.PopupMask.activeSelf);
        }
        Assert.Equal("sure cancel ", ran);

        Game.Box.ShowLoadingBox();
        Assert.NotNull(s.Get<LoadingBox>("Boxes/LoadingBox"));
        Assert.True(s.Config.PopupMask.activeSelf);
        Game.Box.CloseBox();
        Assert.Equal(0, s.Config._Boxes.childCount);
        Assert.False(s.Config.PopupMask.activeSelf);
        s.AssertNoErrors();
    }
}
