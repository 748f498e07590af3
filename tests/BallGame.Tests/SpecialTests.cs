// Issue 5: special balls, blocks and barriers, each in a level whose fuben_city row places it (LEVELS.md),
// entered through the map and played by drags/taps. Where the board holds no chain of the needed length or no
// ball in the needed spot, the test makes it with the game's own factory calls (as props and the window do).
using System.Collections.Generic;
using System.Linq;
using BallGame;
using UnityEngine;
using Xunit;
using static Session;

public class SpecialTests
{
    [Fact]
    public void BombFromAChainOfFourOrFiveClearsItsRadiusTappedAloneOrChained() => Isolated.Run(typeof(SpecialTests), nameof(Bomb));

    static void Bomb()
    {
        var s = new Session().Play(3);
        s.Drag(s.Ids(s.Chain(4)));
        BombBall bomb = Assert.Single(s.Balls<BombBall>());
        Assert.Equal("29", s.Label("CurrentStep"));
        s.Wait(3f);
        AssertBlast(s, bomb, () => s.Drag(s.Ids(bomb)));
        Assert.Equal("29", s.Label("CurrentStep"));   // a lone tap costs no move

        s.Wait(3f);
        List<GeneralBall> chain = s.Chain(3);
        string[] ids = s.Ids(chain);
        bomb = M.mFactory.ConvertBall(chain[1].gameObject, BallType.Bomb, chain[1].CurrentColor).GetComponent<BombBall>();
        AssertBlast(s, bomb, () => s.Drag(ids));
        Assert.Equal("28", s.Label("CurrentStep"));
        s.AssertNoErrors();
    }

    static void AssertBlast(Session s, BombBall bomb, System.Action act)
    {
        float r = BallGameDefine.BOMB_BOX_RADIUS;
        List<GeneralBall> inside = s.Balls<GeneralBall>().Where(b => Dist(b, bomb) < r).ToList();
        List<GeneralBall> outside = s.Balls<GeneralBall>().Where(b => InBox(b) && Dist(b, bomb) > r + 1f).ToList();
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
        var s = new Session().Play(3);
        s.Drag(s.Ids(s.Chain(6)));
        CrossBall big = Assert.Single(s.Balls<CrossBall>());
        Assert.Equal(CrossBallType.BigCross, big.GetCrossBallType());
        Assert.Equal("29", s.Label("CurrentStep"));
        AssertArms(s, big, 7f);

        AssertArms(s, Put<CrossBall>(s, M.mFactory.CreateCrossBall(CrossBallType.LittleCross, ObjectColor.Blue), 0f, 5f), 1.35f);
        Assert.Equal("29", s.Label("CurrentStep"));
        s.AssertNoErrors();
    }

    // Balls lying on an arm (reach from the centre) go; those off the arms or past their ends stay.
    static void AssertArms(Session s, CrossBall cross, float reach)
    {
        s.Wait(3f);
        Vector3 c = cross.transform.position;
        System.Func<GeneralBall, Vector2> d = b => new Vector2(Mathf.Abs(b.transform.position.x - c.x), Mathf.Abs(b.transform.position.y - c.y));
        List<GeneralBall> on = s.Balls<GeneralBall>().Where(b => System.Math.Min(d(b).x, d(b).y) < 0.5f && System.Math.Max(d(b).x, d(b).y) < reach).ToList();
        List<GeneralBall> off = s.Balls<GeneralBall>().Where(InBox).Where(b => System.Math.Min(d(b).x, d(b).y) > 1.2f || System.Math.Max(d(b).x, d(b).y) > reach + 0.9f).ToList();
        Assert.NotEmpty(on);
        s.Drag(s.Ids(cross));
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
        var s = new Session().Play(level);
        BarrierBase barrier = Game.Config.mBarrier.GetChild(0).GetComponent<BarrierBase>();
        Vector3 p = barrier.transform.position;
        for (int hit = 1; hit <= 2; hit++)
        {
            GeneralBall over = Put<GeneralBall>(s, M.mFactory.CreateGeneralBall(ObjectColor.Red), p.x, p.y + 0.6f);
            s.Wait(1f);
            Assert.True(over.transform.position.y > p.y && Mathf.Abs(over.transform.position.x - p.x) < 0.85f, "not on the barrier");
            GameObject made = kind == BallType.Bomb ? M.mFactory.CreateBombBall(ObjectColor.Blue) : M.mFactory.CreateCrossBall(CrossBallType.BigCross, ObjectColor.Blue);
            s.Drag(s.Ids(Put<BallBase>(s, made, over.transform.position.x, p.y - 0.6f)));   // tapped as it drops from under the barrier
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
        var s = new Session().Play(4);
        List<ObjectColor> jellyColours = s.Balls<JellyCube>().Select(j => j.CurrentColor).ToList();
        List<GeneralBall> balls = s.Balls<GeneralBall>().Where(InBox).ToList();
        GeneralBall partner = balls.First(b => jellyColours.Contains(b.CurrentColor) && balls.Any(o => o.CurrentColor != b.CurrentColor && Dist(o, b) < 1f));
        GeneralBall other = balls.First(o => o.CurrentColor != partner.CurrentColor && Dist(o, partner) < 1f);
        ObjectColor colour = partner.CurrentColor;
        string[] ids = s.Ids(other, partner);
        M.mFactory.ConvertBall(other.gameObject, BallType.ColorBall, ObjectColor.None);
        List<BallObjectBase> same = s.Balls<BallObjectBase>().Where(b => b.CurrentColor == colour).ToList();
        List<GeneralBall> rest = s.Balls<GeneralBall>().Where(b => b.CurrentColor != colour).ToList();

        s.Drag(ids);
        Assert.All(same, b => Assert.True(b == null, "left: " + b.name));
        Assert.All(rest, b => Assert.True(b != null));
        Assert.Empty(s.Balls<ColorBall>());
        Assert.Equal("1/3", s.Label("Score"));
        Assert.Equal("29", s.Label("CurrentStep"));
        s.AssertNoErrors();
    }

    // ConvertBallBySavedColorBall: a colour ball chained with a cross turns that colour's general balls into
    // crosses and asks for one new ball for each; the cross itself stays and asks for none.
    [Fact]
    public void ColourBallWithACrossAsksOneNewBallForEachBallItTurns() => Isolated.Run(typeof(SpecialTests), nameof(ColourCross));

    static void ColourCross()
    {
        var s = new Session().Play(3);
        List<GeneralBall> pair = s.Chain(2);
        ObjectColor colour = pair[0].CurrentColor;
        CrossBall cross = M.mFactory.ConvertBall(pair[0].gameObject, BallType.Cross, colour).GetComponent<CrossBall>();
        ColorBall any = M.mFactory.ConvertBall(pair[1].gameObject, BallType.ColorBall, ObjectColor.None).GetComponent<ColorBall>();
        int turned = s.Balls<GeneralBall>().Count(b => b.CurrentColor == colour);
        BallGameSpawn spawner = M.mBallGameSceneManager.m_SpawnManager;
        Assert.Equal(0, spawner.PendingSpawnCount);
        cross.Selected = true;
        any.Selected = true;
        M.mBallGameData.ConvertBallBySavedColorBall();
        Assert.Equal(turned, spawner.PendingSpawnCount);
        Assert.DoesNotContain(s.Balls<GeneralBall>(), b => b.CurrentColor == colour);
        Assert.True(cross != null && cross.Selected);
    }

    // Ice cube (level 3, a two-hit cube) and ice ball (level 5, a three-hit ball): hit by a chain saved next to
    // them, each steps down per hit and is removed and counted at its last.
    [Theory]
    [InlineData(nameof(IceCubeTakesItsHits))]
    [InlineData(nameof(IceBallTakesItsHits))]
    public void IceNeedsItsNumberOfHitsThenCounts(string body) => Isolated.Run(typeof(SpecialTests), body);

    static void IceCubeTakesItsHits()
    {
        var s = new Session().Play(3);
        IceCube ice = s.Balls<IceCube>().Single(c => c.iceType == IceType.TwoTimeBroke);
        ChainNextTo(s, ice);   // one hit per chain, however many of its balls touch the cube
        Assert.True(ice != null && ice.iceType == IceType.OneTimeBroke);
        ChainNextTo(s, ice);
        Assert.True(ice == null);
        Assert.Equal(3 - s.Balls<IceCube>().Count + "/3", s.Label("Score"));
        s.AssertNoErrors();
    }

    static void IceBallTakesItsHits()
    {
        var s = new Session().Play(5);
        IceBall ice = s.Balls<IceBall>().Single(b => b.GetIceBallType() == IceBallType.ThreeTime);
        ChainNextTo(s, ice);
        Assert.True(ice != null && ice.GetIceBallType() == IceBallType.TwoTime);
        ChainNextTo(s, ice);
        Assert.True(ice != null && ice.GetIceBallType() == IceBallType.OneTime);
        Assert.Equal("0/3", s.Label("Score"));
        ChainNextTo(s, ice);
        Assert.True(ice == null);
        Assert.Equal("1/3", s.Label("Score"));
        s.AssertNoErrors();
    }

    [Fact]
    public void JellyGoesWithAChainOfItsColour() => Isolated.Run(typeof(SpecialTests), nameof(Jelly));

    static void Jelly()
    {
        var s = new Session().Play(4);
        JellyCube jelly = s.Balls<JellyCube>().First();
        ChainNextTo(s, jelly, jelly);
        Assert.True(jelly == null);
        Assert.Equal("1/3", s.Label("Score"));
        s.AssertNoErrors();
    }

    // Level 9: after a move away from the fire, the general balls next to a fire block turn to fire and one
    // placed fire ball spreads to a neighbour; a chain saved next to a fire ball puts it out, and nothing spreads.
    [Fact]
    public void FireSpreadsAfterEachMoveAndGoesOutNextToAChain() => Isolated.Run(typeof(SpecialTests), nameof(Fire));

    static void Fire()
    {
        var s = new Session().Play(9, 15f);
        List<FireBlock> blocks = s.Balls<FireBlock>();
        List<GameObject> byBlock = s.Balls<GeneralBall>().Where(b => blocks.Any(f => Dist(b, f) < 1.3f)).Select(b => b.gameObject).ToList();
        int fires = s.Balls<FireBall>().Count;
        List<BallObjectBase> fire = s.Balls<BallObjectBase>().Where(b => b is FireBall || b is FireBlock).ToList();
        ChainNextTo(s, s.Balls<GeneralBall>().Where(InBox).OrderByDescending(b => fire.Min(f => Dist(f, b))).First());
        Assert.NotEmpty(byBlock);
        Assert.All(byBlock, b => Assert.NotNull(b.GetComponent<FireBall>()));
        Assert.Equal(fires + byBlock.Count + 1, s.Balls<FireBall>().Count);

        FireBall burning = s.Balls<FireBall>().Where(InBox).OrderByDescending(f => f.transform.position.y).First();
        fires = s.Balls<FireBall>().Count;
        ChainNextTo(s, burning);
        Assert.True(burning == null);
        Assert.True(s.Balls<FireBall>().Count < fires);
        s.AssertNoErrors();
    }

    // Level 6: a glass ball stands on an ice cube; once the cube is broken it drops to the floor and counts.
    [Fact]
    public void GlassBallCountsWhenItReachesTheFloor() => Isolated.Run(typeof(SpecialTests), nameof(Glass));

    static void Glass()
    {
        var s = new Session().Play(6);
        string before = s.Label("Score");
        GlassBall glass = s.Balls<GlassBall>().First(g => s.Balls<IceCube>().Any(c => Dist(c, g) < 1f));
        IceCube under = s.Balls<IceCube>().First(c => Dist(c, glass) < 1f);
        ChainNextTo(s, under);
        s.Wait(4f);   // it drops into the gap the cube leaves
        Assert.True(under == null);
        Assert.True(glass == null);
        Assert.Equal(int.Parse(before.Split('/')[0]) + 1 + "/3", s.Label("Score"));
        s.AssertNoErrors();
    }

    // Level 7: every move counts each time ball down; one chained with its colour goes and counts; one that
    // reaches 0 loses the level.
    [Fact]
    public void TimeBallCountsDownEachMoveAndLosesTheLevelAtZero() => Isolated.Run(typeof(SpecialTests), nameof(Time));

    static void Time()
    {
        var s = new Session().Play(7);
        List<TimeBall> times = s.Balls<TimeBall>();
        Assert.All(times, t => Assert.Equal(20, t.GetRemainTimes()));
        ChainNextTo(s, times[0], times[0]);
        Assert.True(times[0] == null);
        Assert.Equal(19, times[1].GetRemainTimes());
        Assert.Equal("1/3", s.Label("Score"));

        Put<TimeBall>(s, M.mFactory.CreateTimeBall(1, ObjectColor.Red), 0f, 3f);
        s.Wait(1f);
        ChainNextTo(s, s.Balls<GeneralBall>().First(InBox));
        Assert.Equal(18, times[1].GetRemainTimes());
        Assert.Equal(BallGameStatus.TimeBallFailure, M.mResult.Status);
        Assert.True(s.Find("Windows/GameWindow/WidgetRoot/ClearingWidget/Level_Failure").activeInHierarchy);
        s.AssertNoErrors();
    }

    // --- helpers

    static float Dist(Component a, Component b) => Vector2.Distance(a.transform.position, b.transform.position);

    // A ball from the factory put in play where the window puts a new special ball: under the spawner.
    static T Put<T>(Session s, GameObject ball, float x, float y) where T : BallObjectBase
    {
        ball.transform.position = new Vector3(x, y, 0f);
        ball.transform.parent = s.Host.Scene.Spawner.transform;
        return ball.GetComponent<T>();
    }

    // A chain of three saved next to target: the general ball nearest it and two touching ones recoloured to
    // match (the factory's colour change, as the refresh prop does); with head, the chain starts there.
    static void ChainNextTo(Session s, BallObjectBase target, BallObjectBase head = null)
    {
        List<GeneralBall> balls = s.Balls<GeneralBall>().Where(InBox).ToList();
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
        s.Drag(s.Ids(chain));
    }
}
