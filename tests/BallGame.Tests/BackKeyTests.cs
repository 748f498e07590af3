/*
 * Presses the back key through the host: a second press right away is ignored, and one a second
 * later at the map asks the exit dialog again.
 */
using Xunit;

public class BackKeyTests
{
    [Fact]
    public void BackKeyAsksTheExitDialogAtMostOnceASecond() => Isolated.Run(typeof(BackKeyTests), nameof(Back));

    static void Back()
    {
        var s = new Session();
        Assert.True(s.Host.Back());
        Assert.False(s.Host.Back());     // half a second later
        s.Wait(1f);
        s.Tap("Windows/StartWindow/startBtn");
        Assert.True(s.Host.Back());
        // Two dialogs: the first press and the one after the wait.
        Assert.Equal(2, CmBillingAndroid.ExitWithUICount);
        Assert.False(s.Host.QuitRequested);
        Assert.Equal(UINames.MapWindow, Game.UI.GetActivedWinName());
        s.AssertNoErrors();
    }
}
