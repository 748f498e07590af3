// Issue 4: the rules the level jobs rest on, called on a level entered from the map (the harness's and LevelTests' helpers).
using System.Collections.Generic;
using System.Linq;
using BallGame;
using Framework.Data;
using UnityEngine;
using Xunit;
using static LevelTests;
using static Session;

public class LevelRuleTests
{
    // BallGameData.CheckIfCanSelected: a ball joins the selection when it touches a selected ball (under
    // BallGeneralSize) and has the selection's colour, or is a colour ball; next to a lone colour ball any colour joins.
    [Fact]
    public void BallJoinsTheSelectionByDistanceColourOrColourBall() => Isolated.Run(typeof(LevelRuleTests), nameof(CanSelect));

    static void CanSelect()
    {
        var s = new Session().Play(1);
        BallGameData d = M.mBallGameData;
        List<GeneralBall> row = s.Chain(3);                       // a, b, c touching in a row, one colour
        GeneralBall a = row[0], near = row[1], far = s.Balls<GeneralBall>().First(o => InBox(o) && Vector2.Distance(o.transform.position, a.transform.position) > 2f);
        ObjectColor other = a.CurrentColor == ObjectColor.Red ? ObjectColor.Blue : ObjectColor.Red;
        M.mFactory.ChangeGeneralBallColor(far.gameObject, a.CurrentColor);
        a.Selected = true;
        Assert.True(d.CheckIfCanSelected(near));
        Assert.False(d.CheckIfCanSelected(far));
        M.mFactory.ChangeGeneralBallColor(near.gameObject, other);
        Assert.False(d.CheckIfCanSelected(near));

        ColorBall colour = M.mFactory.ConvertBall(near.gameObject, BallType.ColorBall, ObjectColor.None).GetComponent<ColorBall>();
        Assert.True(d.CheckIfCanSelected(colour));
        d.ClearSelect();
        colour.Selected = true;
        M.mFactory.ChangeGeneralBallColor(a.gameObject, other);
        Assert.True(d.CheckIfCanSelected(a));
        Assert.False(d.CheckIfCanSelected(far));
        s.AssertNoErrors();
    }

    // BallGameTypeManager.CheckScore on level 1 (stars at 5, 10, 15): the third star opens the success box.
    [Fact]
    public void StarsFollowTheLevelsThreeScores() => Isolated.Run(typeof(LevelRuleTests), nameof(Stars));

    static void Stars()
    {
        var s = new Session().Play(1);
        BallGameTypeManager f = M.mBallGameData.fubenManager;
        var stars = new List<int>();
        for (int i = 0; i < 15; i++) { f.AddScore(1); stars.Add(f.StarLevel); }
        Assert.Equal(new[] { 0, 0, 0, 0, 1, 1, 1, 1, 1, 2, 2, 2, 2, 2, 3 }, stars);
        Assert.NotNull(s.Find(Widget));
        s.AssertNoErrors();
    }

    // LevelDataManager.UpdateLevelStarByIndex: the newest level won with no star keeps the next one locked; won
    // again with stars, it opens it.
    [Fact]
    public void NewestLevelWonWithoutStarsOpensTheNextOnceWonWithStars() => Isolated.Run(typeof(LevelRuleTests), nameof(Unlock));

    static void Unlock()
    {
        new Session();
        LevelDataManager levels = Game.DataPool.m_LevelDataManager;
        levels.UpdateLevelStarByIndex(1, 0);
        Assert.Equal(1, LevelDataManager.GetLastLevel());
        levels.UpdateLevelStarByIndex(1, 2);
        Assert.Equal(2, LevelDataManager.GetLastLevel());
        Assert.Equal(2, levels.GetLevelByIndex(1).StarCount);
    }

    // BallGameManager.GameQuitWithStatus: while paused only a first win gets through; while the moves play out
    // nothing does; once the win is in (paused again) neither a loss nor a second win rewrites it.
    [Fact]
    public void QuitWithStatusLetsOnlyAFirstWinThroughAPause() => Isolated.Run(typeof(LevelRuleTests), nameof(QuitWithStatus));

    static void QuitWithStatus()
    {
        var s = new Session().Play(1);
        Transform root = M.window.goWidgetRoot.transform;
        M.GamePause();
        M.GameQuitWithStatus(BallGameStatus.NoTimes);
        Assert.Equal(0, root.childCount);
        Assert.Equal(BallGameStatus.UnKnown, M.mResult.Status);

        M.GameQuitWithStatus(BallGameStatus.GameWin);
        Assert.True(M.mIsGameEnding && !M.mIsPause);
        M.GameQuitWithStatus(BallGameStatus.TimeBallFailure);
        Assert.Equal(BallGameStatus.GameWin, M.mResult.Status);

        Assert.True(WaitFor(s, () => !M.mIsGameEnding));
        s.Wait(1f);
        Assert.True(s.Find(Widget + "Level_Success").activeInHierarchy);
        Assert.Equal(20, M.mBallGameData.usedTimesGet);
        Assert.True(M.mIsPause);
        M.GameQuitWithStatus(BallGameStatus.TimeBallFailure);
        M.mBallGameData.fubenManager.AddScore(1);
        M.GameQuitWithStatus(BallGameStatus.GameWin);
        s.Wait(1f);
        Assert.Equal(1, root.childCount);
        Assert.False(s.Find(Widget + "Level_Failure").activeSelf);
        Assert.Equal(BallGameStatus.GameWin, M.mResult.Status);
        Assert.Equal(M.mBallGameData.fubenManager.LevelScore - 1, M.mResult.Score);
        s.AssertNoErrors();
    }
}
