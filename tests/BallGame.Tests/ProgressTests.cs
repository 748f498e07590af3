/*
 * Checks that progress survives a restart. Two sessions run one after the other on the same prefs
 * file: the first changes gems, props, stars and lives, and the second reads each back from the
 * map and the data pool. The file is deleted before and after, so no earlier run leaks in.
 */
using System.IO;
using System.Linq;
using BallGame;
using Framework.Data;
using Xunit;

public class ProgressTests
{
    static readonly string Prefs = Path.Combine(Path.GetTempPath(), "ballgame-progress-tests.txt");

    // Two starts on one PlayerPrefs file: what the first changes, the second reads back.
    [Fact]
    public void SecondStartKeepsGemsPropsLivesAndUnlockedLevel()
    {
        File.Delete(Prefs);
        try
        {
            // Order matters: SecondStart only reads what FirstStart saved.
            Isolated.Run(typeof(ProgressTests), nameof(FirstStart));
            Isolated.Run(typeof(ProgressTests), nameof(SecondStart));
        }
        finally { File.Delete(Prefs); }
    }

    static void FirstStart()
    {
        var s = new Session(Prefs);
        s.Tap("Windows/StartWindow/startBtn");
        Game.DataPool.DiamondCount = 12;
        Game.DataPool.IncreaseProps(BallGamePropsType.Props_Bomb, 2);
        Game.DataPool.IncreaseProps(BallGamePropsType.Props_AddLife, 1);
        Game.DataPool.UseProps(BallGamePropsType.Props_Cross);            // used at 0: stored as -1
        Game.DataPool.m_LevelDataManager.UpdateLevelStarByIndex(1, 3);    // level 1 won with 3 stars
        s.Tap(MapTests.Levels + "1");
        s.Tap("Widgets/GoalWidget/btnStart");                             // entering a level spends a life
        // Five lives minus the one spent on entering the level.
        Assert.Equal(4, Game.DataPool.m_LifeMng.GetLife());
        s.AssertNoErrors();
    }

    static void SecondStart()
    {
        var s = new Session(Prefs);
        s.Tap("Windows/StartWindow/startBtn");
        s.AssertNoErrors();
        Assert.Equal(12, Game.DataPool.DiamondCount);
        Assert.Equal("12", s.Get<UILabel>(MapTests.Map + "DiamondText").text);
        // Counts for prop types 1 to 7: Bomb holds 2 and AddLife holds 1. Cross, stored as -1,
        // reads back as 0.
        Assert.Equal(new[] { 0, 2, 0, 0, 0, 0, 1 }, Enumerable.Range(1, 7).Select(t => Game.DataPool.GetPropsCountByType((BallGamePropsType)t)));
        Assert.Equal(4, Game.DataPool.m_LifeMng.GetLife());
        Assert.Equal("map_Hp2", s.Get<UISprite>(MapTests.Map + "mapLifeBtn/5").spriteName);
        Assert.Equal(2, LevelDataManager.GetLastLevel());
        Assert.Equal(3, Game.DataPool.m_LevelDataManager.GetLevelByIndex(1).StarCount);
        // Winning level 1 with stars made level 2 the last level, so its lock is gone and a tap
        // opens its goal.
        Assert.False(s.Find(MapTests.Levels + "2/NumberBack").activeSelf);
        s.Tap(MapTests.Levels + "2");
        Assert.True(s.Find("Widgets/GoalWidget").activeInHierarchy);
    }
}
