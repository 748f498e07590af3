// Issue 6: the GameWindow's props bar in a level (balls.md §1.2, ballcore.md J7): each prop from its button,
// and at 0 its buy paths (carrier billing, gems, the DaoJu gift pack past level 10).
using System.Linq;
using BallGame;
using Framework.Data;
using UnityEngine;
using Xunit;
using static Session;

public class PropsTests
{
    const string Bar = "Windows/GameWindow/PropsBar/";

    // A fresh game with `props` of each bar prop and `gems` gems, in `level` (unlocked as the last level).
    static Session EnterLevel(int level, int props, int gems = 0)
    {
        var s = new Session();
        for (int i = 1; i <= 6; i++) Game.DataPool.IncreaseProps((BallGamePropsType)i, props);
        Game.DataPool.DiamondCount = gems;
        return s.Play(level);
    }

    // A landed general ball inside the box.
    static string Target(Session s) => s.Balls().First(p => p.Value is GeneralBall
        && Mathf.Abs(p.Value.transform.position.x) < 3f && p.Value.transform.position.y < 0f).Key;
    static int Props(BallGamePropsType t) => Game.DataPool.GetPropsCountByType(t);

    // Props mode is over: no touch mask, no highlight, the bar back.
    static void AssertPropsModeEnded(Session s)
    {
        Assert.False(M.mIsUsingProps);
        Assert.False(M.mBallGameSceneManager.TouchController.activeSelf);
        Assert.True(s.Find(Bar).activeSelf);
        Assert.DoesNotContain(s.Balls(), p => Lit(p.Value));
        s.AssertNoErrors();
    }

    // Cross, Bomb, Color: the button masks the general balls; a tap on one converts it in place (no move), one used.
    [Theory]
    [InlineData(nameof(Cross))]
    [InlineData(nameof(Bomb))]
    [InlineData(nameof(Color))]
    public void TargetedPropConvertsTheTappedBallAndUsesOne(string body) => Isolated.Run(typeof(PropsTests), body);

    static void Cross() => Convert(1, typeof(CrossBall));
    static void Bomb() => Convert(2, typeof(BombBall));
    static void Color() => Convert(3, typeof(ColorBall));

    static void Convert(int prop, System.Type kind)
    {
        var s = EnterLevel(1, 3);
        string id = Target(s);
        ObjectColor colour = s.Ball(id).CurrentColor;

        s.Tap(Bar + prop);
        Assert.True(M.mBallGameSceneManager.TouchController.activeSelf);
        Assert.False(s.Find(Bar).activeSelf);
        Assert.All(s.Balls().Where(p => p.Value is GeneralBall), p => Assert.True(Lit(p.Value), p.Key));

        s.Drag(id);
        Assert.IsType(kind, s.Ball(id));
        if (prop != 3) Assert.Equal(colour, s.Ball(id).CurrentColor);
        Assert.Equal("2", s.Text(Bar + prop + "/Count"));
        string saved = StringMyEncode.deEncode(PlayerPrefs.GetString(PlayerPrefsKeys.PropCount));
        Assert.StartsWith(string.Join("|", Enumerable.Range(1, 3).Select(i => i == prop ? 2 : 3)), saved);
        Assert.Equal("20", s.Label("CurrentStep"));
        Assert.Contains("Analytics.Event(" + (prop + 3) + ",1)", Umeng.Analytics.Calls);
        AssertPropsModeEnded(s);
    }

    [Fact]
    public void RefreshRecoloursTheBoardAndUsesOne() => Isolated.Run(typeof(PropsTests), nameof(Refresh));

    static void Refresh()
    {
        var s = EnterLevel(1, 3);
        var before = s.Balls().Where(p => p.Value is GeneralBall).ToDictionary(p => p.Key, p => p.Value.CurrentColor);
        s.Tap(Bar + 4);
        s.Wait(4);
        Assert.Equal(before.Keys.OrderBy(k => k), s.Balls().Where(p => p.Value is GeneralBall).Select(p => p.Key).OrderBy(k => k));
        Assert.True(before.Count(p => s.Ball(p.Key).CurrentColor != p.Value) > before.Count / 2, "not recoloured");
        Assert.Equal("2", s.Text(Bar + "4/Count"));
        Assert.Equal("20", s.Label("CurrentStep"));
        AssertPropsModeEnded(s);
    }

    // NewHammer: its animation (BallGame/GameProps/Game_chuizi) fires OnPropsUse, which removes the touched target at
    // once (a ball, or an ice cube that otherwise takes two hits), and OnPropsAnimFinished, which ends props mode.
    [Theory]
    [InlineData(nameof(HammerBall))]
    [InlineData(nameof(HammerIce))]
    public void NewHammerRemovesTheTouchedTarget(string body) => Isolated.Run(typeof(PropsTests), body);

    static void HammerBall() => Hammer(1, null, "1/15");
    static void HammerIce() => Hammer(3, "B3", "1/3");

    static void Hammer(int level, string id, string score)
    {
        var s = EnterLevel(level, 3);
        id = id ?? Target(s);
        if (level == 3) Assert.Equal(IceType.TwoTimeBroke, ((IceCube)s.Ball(id)).iceType);
        s.Tap(Bar + 5);
        Assert.True(Lit(s.Ball(id)));
        s.Drag(id);
        Assert.Null(s.Ball(id));
        Assert.Equal(score, s.Label("Score"));
        Assert.Equal("2", s.Text(Bar + "5/Count"));
        AssertPropsModeEnded(s);
    }

    [Fact]
    public void AddTimesGivesFiveMoreMoves() => Isolated.Run(typeof(PropsTests), nameof(AddTimes));

    static void AddTimes()
    {
        var s = EnterLevel(1, 3);
        s.Tap(Bar + 6);
        s.Wait(4);
        Assert.Equal(25, M.mBallGameData.TotalTimesGet);
        Assert.Equal("25", s.Label("CurrentStep"));
        Assert.Equal("2", s.Text(Bar + "6/Count"));
        AssertPropsModeEnded(s);
    }

    // Only general balls are Cross targets: a tap on anything else (a bomb) leaves props mode with nothing used.
    [Fact]
    public void TapOnANonTargetCancelsWithoutUsingTheProp() => Isolated.Run(typeof(PropsTests), nameof(Cancel));

    static void Cancel()
    {
        var s = EnterLevel(1, 3);
        string id = Target(s);
        s.Tap(Bar + 2);
        s.Drag(id);
        s.Tap(Bar + 1);
        Assert.False(Lit(s.Ball(id)));
        s.Drag(id);
        Assert.IsType<BombBall>(s.Ball(id));
        Assert.Equal("3", s.Text(Bar + "1/Count"));
        AssertPropsModeEnded(s);
    }

    // At 0 with too few gems: the bar's BuyConfirm bills the prop's good; a paid answer (the test's own) credits
    // number + discount to the bar, closes the confirm and shows GainShow.
    [Fact]
    public void BuyConfirmPaysThroughCarrierBilling() => Isolated.Run(typeof(PropsTests), nameof(BuyWithBilling));

    static void BuyWithBilling()
    {
        var s = EnterLevel(1, 0);
        const string confirm = "Windows/GameWindow/BuyConfirmParent/BuyConfirm";
        s.Tap(Bar + "1/Buy");
        s.Tap(confirm + "/Buy");
        Assert.Equal(DataPool.GetPayGoodID(BallGameDefine.ShopTabItem.Prop_Cross), CmBillingAndroid.LastBillingIndex);
        s.Tap("Boxes/NoticeBox/OK");
        s.Tap(Bar + "1/Buy");
        Answer("1");
        s.Wait(0.5f);
        Assert.Equal(5, Props(BallGamePropsType.Props_Cross));
        Assert.Equal("5", s.Text(Bar + "1/Count"));
        Assert.False(s.Find(Bar + "1/Buy").activeSelf);
        Assert.Null(s.Find(confirm));
        Assert.NotNull(s.Find("Widgets/GainShow"));
    }

    // At 0 with enough gems: PropShopBox instead of BuyConfirm; the bar shows what it bought. The popup mask
    // shields the board until GainShow, the last popup, is tapped away.
    [Fact]
    public void PropShopBoxBuysWithGemsOverTheMaskedBoard() => Isolated.Run(typeof(PropsTests), nameof(BuyWithGems));

    static void BuyWithGems()
    {
        var s = EnterLevel(1, 0, 20);
        s.Tap(Bar + "1/Buy");
        Assert.Null(s.Find("Windows/GameWindow/BuyConfirmParent/BuyConfirm"));
        string[] chain = s.Ids(s.Chain(3));
        s.Drag(chain);
        Assert.Equal("0/15", s.Label("Score"));
        s.Tap("Widgets/PropShopBox/BuyBtn");
        Assert.Equal("2", s.Text(Bar + "1/Count"));
        s.Wait(1.5f);
        s.Tap("Widgets/GainShow");
        s.Drag(chain);
        Assert.Equal("3/15", s.Label("Score"));
        Assert.Equal("19", s.Label("CurrentStep"));
        s.AssertNoErrors();
    }

    // Past level 10 the used prop running out offers its DaoJu gift pack (props at 0 that were not used offer
    // nothing); up to level 10 nothing is offered. The prop is given in the level: the bar follows the event.
    [Theory]
    [InlineData(nameof(GiftPackAfterLevel10))]
    [InlineData(nameof(NoGiftPackAtLevel10))]
    public void UsedPropRunningOutOffersTheDaoJuPack(string body) => Isolated.Run(typeof(PropsTests), body);

    static void GiftPackAfterLevel10() => RunOut(11);
    static void NoGiftPackAtLevel10() => RunOut(10);

    static void RunOut(int level)
    {
        var s = EnterLevel(level, 0);
        Game.DataPool.IncreaseProps(BallGamePropsType.Props_Refresh, 1);
        s.Wait(0.5f);
        Assert.Equal("1", s.Text(Bar + "4/Count"));
        s.Tap(Bar + 4);
        s.Wait(4);
        Assert.True(s.Find(Bar + "4/Buy").activeSelf);
        int packs = s.Config._Widgets.GetComponentsInChildren<GiftBagWidget>().Length;
        Assert.Equal(level > 10 ? 1 : 0, packs);
        if (level > 10)
            Assert.Equal(DataTable.GetItemByID((int)BallGamePropsType.Props_Refresh).sIcon,
                s.Get<UISprite>("Widgets/GiftBagWidget/Content/DaoJuItems/FirstItem").spriteName);
    }
}
