// Issue 5: special balls, blocks and barriers, each in a level whose fuben_city row places it (LEVELS.md),
// entered through the map and played by drags/taps. Where the board holds no chain of the needed length or no
// ball in the needed spot, the test makes it with the game's own factory calls (as props and the window do).
using System.Collections.Generic;
using System.Linq;
using BallGame;
using UnityEngine;
using Xunit;

public class SpecialTests
{
    [Fact]
    public void BombFromAChainOfFourOrFiveClearsItsRadiusTappedAloneOrChained() => Isolated.Run(typeof(SpecialTests), nameof(Bomb));

    static void Bomb()
    {
        var s = Play(3);
        s.Drag(Ids(s, Chain(s, 4, 5).ToArray()));
        BombBall bomb = Assert.Single(All<BombBall>(s));
        Assert.Equal("29", Label(s, "CurrentStep"));
        s.Wait(3f);
        AssertBlast(s, bomb, () => s.Drag(Ids(s, bomb)));
        Assert.Equal("29", Label(s, "CurrentStep"));   // a lone tap costs no move

        s.Wait(3f);
        List<GeneralBall> chain = Chain(s, 3, 3);
        string[] ids = Ids(s, chain.ToArray());
        bomb = M.mFactory.ConvertBall(chain[1].gameObject, BallType.Bomb, chain[1].CurrentColor).GetComponent<BombBall>();
        AssertBlast(s, bomb, () => s.Drag(ids));
        Assert.Equal("28", Label(s, "CurrentStep"));
        s.AssertNoErrors();
    }

    static void AssertBlast(Session s, BombBall bomb, System.Action act)
    {
        float r = BallGameDefine.BOMB_BOX_RADIUS;
        List<GeneralBall> inside = All<GeneralBall>(s).Where(b => Dist(b, bomb) < r).ToList();
        List<GeneralBall> outside = All<GeneralBall>(s).Where(b => InBox(b) && Dist(b, bomb) > r + 1f).ToList();
        Assert.NotEmpty(inside);
        act();
        Assert.True(bomb == null, "bomb left");
        Assert.All(inside, b => Assert.True(b == null, "left in the blast: " + b.name));
        Assert.All(outside, b => Assert.True(b != null));
    }

    [Fact]
    public void CrossesClearAlongTheirArmsBigFromAChainOfSixOrSeven() => Isolated.Run(typeof(SpecialTests), nameof(Cross));

    static void Cross()
    {
        var s = Play(3);
        s.Drag(Ids(s, Chain(s, 6, 7).ToArray()));
        CrossBall big = Assert.Single(All<CrossBall>(s));
        Assert.Equal(CrossBallType.BigCross, big.GetCrossBallType());
        Assert.Equal("29", Label(s, "CurrentStep"));
        AssertArms(s, big, 7f);

        AssertArms(s, Put<CrossBall>(s, M.mFactory.CreateCrossBall(CrossBallType.LittleCross, ObjectColor.Blue), 0f, 5f), 1.35f);
        Assert.Equal("29", Label(s, "CurrentStep"));
        s.AssertNoErrors();
    }

    // Balls lying on an arm (reach from the centre) go; those off the arms or past their ends stay.
    static void AssertArms(Session s, CrossBall cross, float reach)
    {
        s.Wait(3f);
        Vector3 c = cross.transform.position;
        System.Func<GeneralBall, Vector2> d = b => new Vector2(Mathf.Abs(b.transform.position.x - c.x), Mathf.Abs(b.transform.position.y - c.y));
        List<GeneralBall> on = All<GeneralBall>(s).Where(b => System.Math.Min(d(b).x, d(b).y) < 0.5f && System.Math.Max(d(b).x, d(b).y) < reach).ToList();
        List<GeneralBall> off = All<GeneralBall>(s).Where(InBox).Where(b => System.Math.Min(d(b).x, d(b).y) > 1.2f || System.Math.Max(d(b).x, d(b).y) > reach + 0.9f).ToList();
        Assert.NotEmpty(on);
        s.Drag(Ids(s, cross));
        Assert.True(cross == null);
        Assert.All(on, b => Assert.True(b == null, "left on an arm: " + b.name));
        Assert.All(off, b => Assert.True(b != null, "removed off the arms: " + b.name));
    }

    // A bomb or cross put just under a barrier, a ball just over it: a cross barrier lets the blast through;
    // stone and iron stop it; stone breaks at its second hit, the others never.
    [Theory]
    [InlineData(nameof(BombPastCrossBarrier))]
    [InlineData(nameof(CrossPastCrossBarrier))]
    [InlineData(nameof(BombAtStone))]
    [InlineData(nameof(CrossAtStone))]
    [InlineData(nameof(BombAtIron))]
    [InlineData(nameof(CrossAtIron))]
    public void BarriersStopOrLetThroughBlasts(string body) => Isolated.Run(typeof(SpecialTests), body);

    static void BombPastCrossBarrier() => Barrier(3, BallType.Bomb, true);
    static void CrossPastCrossBarrier() => Barrier(3, BallType.Cross, true);
    static void BombAtStone() => Barrier(7, BallType.Bomb, false);
    static void CrossAtStone() => Barrier(7, BallType.Cross, false);
    static void BombAtIron() => Barrier(10, BallType.Bomb, false);
    static void CrossAtIron() => Barrier(10, BallType.Cross, false);

    static void Barrier(int level, BallType kind, bool passes)
    {
        var s = Play(level);
        BarrierBase barrier = Game.Config.mBarrier.GetChild(0).GetComponent<BarrierBase>();
        Vector3 p = barrier.transform.position;
        for (int hit = 1; hit <= 2; hit++)
        {
            GeneralBall over = Put<GeneralBall>(s, M.mFactory.CreateGeneralBall(ObjectColor.Red), p.x, p.y + 0.6f);
            s.Wait(1f);
            Assert.True(over.transform.position.y > p.y && Mathf.Abs(over.transform.position.x - p.x) < 0.85f, "not on the barrier");
            GameObject made = kind == BallType.Bomb ? M.mFactory.CreateBombBall(ObjectColor.Blue) : M.mFactory.CreateCrossBall(CrossBallType.BigCross, ObjectColor.Blue);
            s.Drag(Ids(s, Put<BallBase>(s, made, over.transform.position.x, p.y - 0.6f)));   // tapped as it drops from under the barrier
            Assert.Equal(passes, over == null);
            Assert.Equal(barrier is StoneBarrier && hit == 2, barrier == null);
            s.Wait(2f);
        }
        s.AssertNoErrors();
    }

    [Fact]
    public void ColourBallChainedWithAColourRemovesThatColourAndItsJelly() => Isolated.Run(typeof(SpecialTests), nameof(Colour));

    static void Colour()
    {
        var s = Play(4);
        List<ObjectColor> jellyColours = All<JellyCube>(s).Select(j => j.CurrentColor).ToList();
        List<GeneralBall> balls = All<GeneralBall>(s).Where(InBox).ToList();
        GeneralBall partner = balls.First(b => jellyColours.Contains(b.CurrentColor) && balls.Any(o => o.CurrentColor != b.CurrentColor && Dist(o, b) < 1f));
        GeneralBall other = balls.First(o => o.CurrentColor != partner.CurrentColor && Dist(o, partner) < 1f);
        ObjectColor colour = partner.CurrentColor;
        string[] ids = Ids(s, other, partner);
        M.mFactory.ConvertBall(other.gameObject, BallType.ColorBall, ObjectColor.None);
        List<BallObjectBase> same = All<BallObjectBase>(s).Where(b => b.CurrentColor == colour).ToList();
        List<GeneralBall> rest = All<GeneralBall>(s).Where(b => b.CurrentColor != colour).ToList();

        s.Drag(ids);
        Assert.All(same, b => Assert.True(b == null, "left: " + b.name));
        Assert.All(rest, b => Assert.True(b != null));
        Assert.Empty(All<ColorBall>(s));
        Assert.Equal("1/3", Label(s, "Score"));
        Assert.Equal("29", Label(s, "CurrentStep"));
        s.AssertNoErrors();
    }

    // Ice cube (level 3, a two-hit cube) and ice ball (level 5, a three-hit ball): hit by a chain saved next to
    // them, each steps down per hit and is removed and counted at its last.
    [Theory]
    [InlineData(nameof(IceCubeTakesItsHits))]
    [InlineData(nameof(IceBallTakesItsHits))]
    public void IceNeedsItsNumberOfHitsThenCounts(string body) => Isolated.Run(typeof(SpecialTests), body);

    static void IceCubeTakesItsHits()
    {
        var s = Play(3);
        IceCube ice = All<IceCube>(s).Single(c => c.iceType == IceType.TwoTimeBroke);
        ChainNextTo(s, ice);   // one hit per chain, however many of its balls touch the cube
        Assert.True(ice != null && ice.iceType == IceType.OneTimeBroke);
        ChainNextTo(s, ice);
        Assert.True(ice == null);
        Assert.Equal(3 - All<IceCube>(s).Count + "/3", Label(s, "Score"));
        s.AssertNoErrors();
    }

    static void IceBallTakesItsHits()
    {
        var s = Play(5);
        IceBall ice = All<IceBall>(s).Single(b => b.GetIceBallType() == IceBallType.ThreeTime);
        ChainNextTo(s, ice);
        Assert.True(ice != null && ice.GetIceBallType() == IceBallType.TwoTime);
        ChainNextTo(s, ice);
        Assert.True(ice != null && ice.GetIceBallType() == IceBallType.OneTime);
        Assert.Equal("0/3", Label(s, "Score"));
        ChainNextTo(s, ice);
        Assert.True(ice == null);
        Assert.Equal("1/3", Label(s, "Score"));
        s.AssertNoErrors();
    }

    [Fact]
    public void JellyGoesWithAChainOfItsColour() => Isolated.Run(typeof(SpecialTests), nameof(Jelly));

    static void Jelly()
    {
        var s = Play(4);
        JellyCube jelly = All<JellyCube>(s).First();
        ChainNextTo(s, jelly, jelly);
        Assert.True(jelly == null);
        Assert.Equal("1/3", Label(s, "Score"));
        s.AssertNoErrors();
    }

    // Level 9: after a move away from the fire, the general balls next to a fire block turn to fire and one
    // placed fire ball spreads to a neighbour; a chain saved next to a fire ball puts it out, and nothing spreads.
    [Fact]
    public void FireSpreadsAfterEachMoveAndGoesOutNextToAChain() => Isolated.Run(typeof(SpecialTests), nameof(Fire));

    static void Fire()
    {
        var s = Play(9, 15f);
        List<FireBlock> blocks = All<FireBlock>(s);
        List<GameObject> byBlock = All<GeneralBall>(s).Where(b => blocks.Any(f => Dist(b, f) < 1.3f)).Select(b => b.gameObject).ToList();
        int fires = All<FireBall>(s).Count;
        List<BallObjectBase> fire = All<BallObjectBase>(s).Where(b => b is FireBall || b is FireBlock).ToList();
        ChainNextTo(s, All<GeneralBall>(s).Where(InBox).OrderByDescending(b => fire.Min(f => Dist(f, b))).First());
        Assert.NotEmpty(byBlock);
        Assert.All(byBlock, b => Assert.NotNull(b.GetComponent<FireBall>()));
        Assert.Equal(fires + byBlock.Count + 1, All<FireBall>(s).Count);

        FireBall burning = All<FireBall>(s).Where(InBox).OrderByDescending(f => f.transform.position.y).First();
        fires = All<FireBall>(s).Count;
        ChainNextTo(s, burning);
        Assert.True(burning == null);
        Assert.True(All<FireBall>(s).Count < fires);
        s.AssertNoErrors();
    }

    // Level 6: a glass ball stands on an ice cube; once the cube is broken it drops to the floor and counts.
    [Fact]
    public void GlassBallCountsWhenItReachesTheFloor() => Isolated.Run(typeof(SpecialTests), nameof(Glass));

    static void Glass()
    {
        var s = Play(6);
        string before = Label(s, "Score");
        GlassBall glass = All<GlassBall>(s).First(g => All<IceCube>(s).Any(c => Dist(c, g) < 1f));
        IceCube under = All<IceCube>(s).First(c => Dist(c, glass) < 1f);
        ChainNextTo(s, under);
        s.Wait(4f);   // it drops into the gap the cube leaves
        Assert.True(under == null);
        Assert.True(glass == null);
        Assert.Equal(int.Parse(before.Split('/')[0]) + 1 + "/3", Label(s, "Score"));
        s.AssertNoErrors();
    }

    // Level 7: every move counts each time ball down; one chained with its colour goes and counts; one that
    // reaches 0 loses the level.
    [Fact]
    public void TimeBallCountsDownEachMoveAndLosesTheLevelAtZero() => Isolated.Run(typeof(SpecialTests), nameof(Time));

    static void Time()
    {
        var s = Play(7);
        List<TimeBall> times = All<TimeBall>(s);
        Assert.All(times, t => Assert.Equal(20, t.GetRemainTimes()));
        ChainNextTo(s, times[0], times[0]);
        Assert.True(times[0] == null);
        Assert.Equal(19, times[1].GetRemainTimes());
        Assert.Equal("1/3", Label(s, "Score"));

        Put<TimeBall>(s, M.mFactory.CreateTimeBall(1, ObjectColor.Red), 0f, 3f);
        s.Wait(1f);
        ChainNextTo(s, All<GeneralBall>(s).First(InBox));
        Assert.Equal(18, times[1].GetRemainTimes());
        Assert.Equal(BallGameStatus.TimeBallFailure, M.mResult.Status);
        Assert.True(s.Find("Windows/GameWindow/WidgetRoot/ClearingWidget/Level_Failure").activeInHierarchy);
        s.AssertNoErrors();
    }

    // --- helpers

    static BallGameManager M => BallGameManager.Instance;

    // The level unlocked (LastLevel), picked on the map, started from its goal view; 6 s for the balls to land.
    static Session Play(int level, float settle = 6f)
    {
        var s = new Session();
        PlayerPrefs.SetString(PlayerPrefsKeys.LastLevel, StringMyEncode.encode(level.ToString()));
        s.Tap("Windows/StartWindow/startBtn");
        int area = level > 6 ? 2 : 1;
        s.Tap($"Windows/MapWindow/MapScroll/Grid/{area}/Region_Refer/Region_{area}/Levels/{level}");
        s.Tap("Widgets/GoalWidget/btnStart");
        s.Wait(settle);
        return s;
    }

    static string Label(Session s, string name) => s.Get<UILabel>("Windows/GameWindow/TopBar/" + name).text;
    static List<T> All<T>(Session s) where T : BallObjectBase => s.Balls().Select(p => p.Value).OfType<T>().ToList();
    static string[] Ids(Session s, params BallObjectBase[] balls) => balls.Select(b => s.Balls().First(p => p.Value == b).Key).ToArray();
    static float Dist(Component a, Component b) => Vector2.Distance(a.transform.position, b.transform.position);
    static bool InBox(BallObjectBase b) => Mathf.Abs(b.transform.position.x) < 3.15f && b.transform.position.y > -4.5f && b.transform.position.y < 5.4f;

    // A ball from the factory put in play where the window puts a new special ball: under the spawner.
    static T Put<T>(Session s, GameObject ball, float x, float y) where T : BallObjectBase
    {
        ball.transform.position = new Vector3(x, y, 0f);
        ball.transform.parent = s.Host.Scene.Spawner.transform;
        return ball.GetComponent<T>();
    }

    // The first group of min..max touching general balls of one colour in the box, in an order a drag can follow.
    static List<GeneralBall> Chain(Session s, int min, int max)
    {
        List<GeneralBall> balls = All<GeneralBall>(s).Where(InBox).ToList();
        foreach (GeneralBall first in balls)
        {
            var group = new List<GeneralBall> { first };
            for (int i = 0; i < group.Count; i++)
                group.AddRange(balls.Where(b => !group.Contains(b) && b.CurrentColor == first.CurrentColor && Dist(b, group[i]) < BallGameDefine.BallGeneralSize).ToList());
            if (group.Count >= min && group.Count <= max) return group;
        }
        Assert.Fail($"no chain of {min}..{max}");
        return null;
    }

    // A chain of three saved next to target: the general ball nearest it and two touching ones recoloured to
    // match (the factory's colour change, as the refresh prop does); with head, the chain starts there.
    static void ChainNextTo(Session s, BallObjectBase target, BallObjectBase head = null)
    {
        List<GeneralBall> balls = All<GeneralBall>(s).Where(InBox).ToList();
        var chain = new List<BallObjectBase>();
        if (head != null) chain.Add(head);
        while (chain.Count < 3)
        {
            GeneralBall next = balls.Where(b => !chain.Contains(b) && (chain.Count == 0 ? Dist(b, target) < 1.1f : chain.Any(c => Dist(b, c) < 1f)))
                .OrderBy(b => Dist(b, target)).First();
            chain.Add(next);
        }
        ObjectColor colour = chain[0].CurrentColor;
        foreach (BallObjectBase b in chain.Skip(1)) M.mFactory.ChangeGeneralBallColor(b.gameObject, colour);
        s.Drag(Ids(s, chain.ToArray()));
    }
}
