// Issue 9: the settings popup (ui.md §1.9): music and sound switches act at once; a new start turns both on
// again where the carrier SDK allows music (AudioManager.Init); the version shows.
using System.IO;
using UnityEngine;
using Xunit;

public class SettingsTests
{
    const string W = "Widgets/SettingWidget/";

    static AudioSource Music() => Game.Instance.transform.FindChild("Audio/" + BallGameDefine.SoundName.Music_Background).GetComponent<AudioSource>();

    static Session OpenSettings(string prefs)
    {
        var s = new Session(prefs);
        s.Tap("Windows/StartWindow/startBtn");
        s.Tap("Windows/MapWindow/mapSettingBtn");
        s.Tap("Windows/MapWindow/mapAreaBtn/2");
        return s;
    }

    // Two starts on one prefs file, each in its own load context as two runs of the game.
    static readonly string Prefs = Path.Combine(Path.GetTempPath(), "ballgame-settings-test", "prefs.txt");

    [Fact]
    public void MusicAndSoundSwitchesActAtOnceAndANewStartTurnsThemOn()
    {
        if (File.Exists(Prefs)) File.Delete(Prefs);
        try
        {
            Isolated.Run(typeof(SettingsTests), nameof(SwitchOff));
            Isolated.Run(typeof(SettingsTests), nameof(StartAgain));
        }
        finally { Directory.Delete(Path.GetDirectoryName(Prefs), true); }
    }

    static void SwitchOff()
    {
        var s = OpenSettings(Prefs);
        Assert.Equal("1.7", s.Get<UILabel>(W + "version").text);
        Assert.True(Music().isPlaying);
        Assert.True(s.Find(W + "musicBtn/musicCloseObj").activeSelf && s.Find(W + "soundBtn/soundCloseObj").activeSelf);

        s.Tap(W + "musicBtn");
        Assert.False(Music().isPlaying);
        Assert.False(s.Find(W + "musicBtn/musicCloseObj").activeSelf);
        s.Tap(W + "musicBtn");
        Assert.True(Music().isPlaying);
        s.Tap(W + "musicBtn");
        s.Tap(W + "soundBtn");
        Assert.False(Game.Audio.EnableSound);
        Assert.False(s.Find(W + "soundBtn/soundCloseObj").activeSelf);
        s.Tap(W + "closeBtn");
        Assert.Null(s.Find("Widgets/SettingWidget"));
        s.AssertNoErrors();
    }

    // the second start on the same prefs: the carrier SDK allows music, so both are on again
    static void StartAgain()
    {
        var s = OpenSettings(Prefs);
        Assert.True(Game.Audio.EnableMusic && Game.Audio.EnableSound);
        Assert.True(Music().isPlaying);
        Assert.True(s.Find(W + "musicBtn/musicCloseObj").activeSelf && s.Find(W + "soundBtn/soundCloseObj").activeSelf);
        s.AssertNoErrors();
    }
}
