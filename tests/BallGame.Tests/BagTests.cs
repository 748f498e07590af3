// Issue 9: the bag from the map (ui.md §1.9): each prop's icon and count, a tap shows its item.txt name and text.
using BallGame;
using Xunit;

public class BagTests
{
    const string Bag = "Widgets/BagWidget/";

    [Fact]
    public void BagShowsEachPropAndATapShowsItsNameAndDescription() => Isolated.Run(typeof(BagTests), nameof(OpenBag));

    static void OpenBag()
    {
        var s = new Session();
        // Three bombs and one life prop, so the two counts differ from the zero the other slots
        // show.
        Game.DataPool.IncreaseProps(BallGamePropsType.Props_Bomb, 3);
        Game.DataPool.IncreaseProps(BallGamePropsType.Props_AddLife, 1);
        s.Tap("Windows/StartWindow/startBtn");
        s.Tap("Windows/MapWindow/bagBtn");

        // Items are named 1 to 7, so slot i is checked at index i - 1; bombs are slot 2 and the
        // life prop slot 7.
        string[] icons = { "prop_cross", "prop_bomb", "prop_color", "prop_refresh", "prop_hammer", "prop_addtime", "prop_addlife" };
        string[] counts = { "0", "3", "0", "0", "0", "0", "1" };
        for (int i = 1; i <= 7; i++)
        {
            Assert.Equal(icons[i - 1], s.Get<UISprite>(Bag + "Items/" + i).spriteName);
            Assert.Equal(counts[i - 1], s.Get<UILabel>(Bag + "Items/" + i + "/Num").text);
        }
        // The detail panel stays hidden until an item is tapped.
        Assert.False(s.Find(Bag + "ItemDetail").activeSelf);

        s.Tap(Bag + "Items/2");
        Assert.Equal("Bomb", s.Get<UILabel>(Bag + "ItemDetail/Name").text);
        Assert.Equal("Turns a ball into a bomb that clears the balls around it.", s.Get<UILabel>(Bag + "ItemDetail/Info").text);
        // Tapping another item replaces the shown name and text without closing the panel first.
        s.Tap(Bag + "Items/7");
        Assert.Equal("Life", s.Get<UILabel>(Bag + "ItemDetail/Name").text);
        Assert.Equal("Restores one life.", s.Get<UILabel>(Bag + "ItemDetail/Info").text);
        s.Tap(Bag + "ItemDetail/CloseBtn");
        Assert.False(s.Find(Bag + "ItemDetail").activeSelf);

        // SellBtn closes the whole bag, leaving no BagWidget under the root.
        s.Tap(Bag + "SellBtn");
        Assert.Null(s.Find("Widgets/BagWidget"));
        s.AssertNoErrors();
    }
}
