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

        Transform music = Game.Instance.transform.FindChild("Audio/" + BallGameDefine.SoundName.Music_Background);
        Assert.NotNull(music);
        AudioSource source = music.GetComponent<AudioSource>();
        Assert.True(source.loop);
        Assert.True(source.isPlaying);
        s.AssertNoErrors();
    }
}
