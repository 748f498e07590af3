/*
 * Checks lives regained from time away and the map's five hearts that show them. TimeAway points
 * the player prefs at its own temporary file, stores lives before the session starts, and deletes
 * the file in finally. HeartsFollow spends lives on a default session and reads the hearts back.
 */
using System.IO;
using Framework.Life;
using UnityEngine;
using Xunit;
using static Session;

public class LifeTests
{
    static readonly string Prefs = Path.Combine(Path.GetTempPath(), "ballgame-life-tests.txt");

    static string Hearts(Session s)
    {
        string hearts = "";
        // One character per heart, 1 where the sprite is map_Hp1, so three lives of five read
        // 11100.
        for (int i = 1; i <= 5; i++) hearts += s.Get<UISprite>(MapTests.Map + "mapLifeBtn/" + i).spriteName == "map_Hp1" ? "1" : "0";
        return hearts;
    }

    [Fact]
    public void TimeAwayGivesALifeEvery30Minutes() => Isolated.Run(typeof(LifeTests), nameof(TimeAway));

    static void TimeAway()
    {
        File.Delete(Prefs);
        EngineHost.PlayerPrefsPath = Prefs;
        StoreLives(2, 65);
        try
        {
            var s = new Session(Prefs);
            s.Tap("Windows/StartWindow/startBtn");
            // Two stored lives plus 65 minutes at one life per 30 gives four, with 5 minutes
            // already counted toward the fifth.
            Assert.Equal("11110", Hearts(s));
            s.Tap(MapTests.Map + "mapLifeBtn");
            Assert.Equal("4/5", s.Get<UILabel>("Widgets/AddLifeWidget/_LifeLabel").text);
            string next = s.Get<UILabel>("Widgets/AddLifeWidget/_ClockImage/_EffTimerUnderClock/_CountDownLbl").text;   // 5 minutes of 30 carried over
            // The label is mm:ss. Thirty minus 5 minutes leaves 1500 seconds, and the low bound
            // allows ten seconds to pass before the label is read.
            Assert.InRange(int.Parse(next.Substring(0, 2)) * 60 + int.Parse(next.Substring(3)), 1490, 1500);
            s.AssertNoErrors();

            // the rule at a start: capped at 5 (leftover dropped), and under 30 minutes nothing yet
            var lives = new LifeManager();
            StoreLives(1, 300);
            lives.Init();
            Assert.Equal((5, 0), (lives.GetLife(), lives.GetRemainSecond()));
            StoreLives(0, 29);
            lives.Init();
            Assert.Equal(0, lives.GetLife());
            Assert.InRange(lives.GetRemainSecond(), 58, 60);
        }
        finally { File.Delete(Prefs); }
    }

    [Fact]
    public void MapHeartsFollowLifeChanges() => Isolated.Run(typeof(LifeTests), nameof(HeartsFollow));

    static void HeartsFollow()
    {
        var s = new Session();
        s.Tap("Windows/StartWindow/startBtn");
        Game.DataPool.m_LifeMng.SubLife(2);
        s.Wait(0.1f);
        Assert.Equal("11100", Hearts(s));
        s.AssertNoErrors();
    }
}
