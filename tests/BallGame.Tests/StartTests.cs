/*
 * Checks the game's start: the start window is active and reported by the UI as the active window,
 * the background music loops and plays, Game's statics can be read before any Session exists, and
 * warnings reach a log file. Each test body runs through Isolated.Run.
 */
using System.IO;
using Framework.UI;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartShowsStartWindowAndBackgroundMusic() => Isolated.Run(typeof(StartTests), nameof(Start));

    static void Start()
    {
        var s = new Session();

        GameObject window = s.Find("Windows/StartWindow");
        Assert.True(window != null && window.activeInHierarchy);
        Assert.NotNull(window.GetComponent<StartWindow>());
        Assert.Equal(UINames.StartWindow, Game.UI.GetActivedWinName());

        // The music source is a child of the Game object under "Audio", named by the background
        // music sound name.
        Transform music = Game.Instance.transform.FindChild("Audio/" + BallGameDefine.SoundName.Music_Background);
        Assert.NotNull(music);
        AudioSource source = music.GetComponent<AudioSource>();
        Assert.True(source.loop);
        Assert.True(source.isPlaying);
        s.AssertNoErrors();
    }

    // Game's statics can be read before the scene's GameConfig object exists; the start then runs as usual.
    [Fact]
    public void GameReadBeforeTheSceneStillStarts() => Isolated.Run(typeof(StartTests), nameof(ReadEarly));

    static void ReadEarly()
    {
        // Read before any Session is built: the timer is still null, and building the Session
        // afterwards must still reach the start window.
        Assert.Null(Game.TimerUpdator);
        var s = new Session();
        Assert.Equal(UINames.StartWindow, Game.UI.GetActivedWinName());
        s.AssertNoErrors();
    }

    // OutLog, started with the game, writes every logged line to its file, however many come at once.
    [Fact]
    public void LogFileKeepsEveryLine() => Isolated.Run(typeof(StartTests), nameof(Log));

    static void Log()
    {
        string dir = Path.Combine(Path.GetTempPath(), "ballgame-outlog");
        // The folder is removed first so the file read below holds only this run's lines.
        if (Directory.Exists(dir)) Directory.Delete(dir, true);
        // The log file is expected beside this prefs file, in the same folder.
        var s = new Session(Path.Combine(dir, "prefs.txt"));
        for (int i = 0; i < 10; i++) Game.LogWarning("line " + i);
        // Ten warnings are logged back to back; the wait gives the logger time to write all of
        // them, each checked as "[line i]".
        s.Wait(5f);
        string text = File.ReadAllText(Path.Combine(dir, "warningOutLog.txt"));
        for (int i = 0; i < 10; i++) Assert.Contains("[line " + i + "]", text);
        Directory.Delete(dir, true);
    }
}
