/*
 * Walks the map reached from the start window in one session. It checks which regions and levels
 * exist, the first-start hearts, gems and lock state, and the level goal popup. It then checks the
 * side menu's slide and its help and back buttons.
 */
using UnityEngine;
using Xunit;

public class MapTests
{
    internal const string Map = "Windows/MapWindow/";
    internal const string Levels = Map + "MapScroll/Grid/1/Region_Refer/Region_1/Levels/";

    [Fact]
    public void StartOpensMapWithLevelOneOpenAndSideMenu() => Isolated.Run(typeof(MapTests), nameof(OpenMap));

    static void OpenMap()
    {
        var s = new Session();
        s.Tap("Windows/StartWindow/startBtn");
        Assert.Equal(UINames.MapWindow, Game.UI.GetActivedWinName());
        Assert.True(s.Find(Map + "MapScroll/Grid/2/Region_Refer") != null);
        // Region 1 holds level 6 but not level 12.
        Assert.True(s.Find(Levels + "12") == null && s.Find(Levels + "6") != null);

        // a first start: 5 hearts, 20 gems; level 2 locked (a tap does nothing), level 1 opens its goal
        for (int i = 1; i <= 5; i++) Assert.Equal("map_Hp1", s.Get<UISprite>(Map + "mapLifeBtn/" + i).spriteName);
        Assert.Equal("20", s.Get<UILabel>(Map + "DiamondText").text);
        // An active NumberBack marks level 2 as locked.
        Assert.True(s.Find(Levels + "2/NumberBack").activeSelf);
        Assert.NotNull(s.Host.Tap(Levels + "2"));
        Assert.True(s.Find(Levels + "1/SOSBack").activeSelf);
        s.Tap(Levels + "1");
        Assert.True(s.Find("Widgets/GoalWidget").activeInHierarchy);
        s.Tap("Widgets/GoalWidget/okBtn");
        Assert.Null(s.Find("Widgets/GoalWidget"));

        // the menu button slides the side buttons out, and back
        Transform setting = s.Find(Map + "mapAreaBtn/2").transform;
        s.Tap(Map + "mapSettingBtn");
        // The first tap slides the side buttons out to y -220 and the second brings them back to
        // -580. The third leaves them out so the area buttons below can be tapped.
        Assert.Equal(new Vector3(-300, -220, 0), setting.localPosition);
        s.Tap(Map + "mapSettingBtn");
        Assert.Equal(new Vector3(-300, -580, 0), setting.localPosition);
        s.Tap(Map + "mapSettingBtn");

        s.Tap(Map + "mapAreaBtn/1");
        s.Tap("Widgets/Helpwidget/btnClose");
        Assert.Null(s.Find("Widgets/Helpwidget"));
        s.Tap(Map + "mapAreaBtn/0");
        Assert.Equal(UINames.StartWindow, Game.UI.GetActivedWinName());
        Assert.True(s.Find("Windows/StartWindow").activeInHierarchy);
        s.AssertNoErrors();
    }
}
