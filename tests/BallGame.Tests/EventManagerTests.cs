/*
 * Checks EventManager directly: a handler registers once per event, and Fire only queues the
 * event, so the next Update calls each handler in the order registered, with the fired value as
 * args[0].
 */
using System.Collections.Generic;
using Framework.Event;
using Xunit;

public class EventManagerTests
{
    [Fact]
    public void FireWaitsForUpdateAndHandlersRunInRegistrationOrderOnce()
    {
        EventManager events = new EventManager();
        List<string> calls = new List<string>();
        EventManager.EventHandler first = (type, args) => calls.Add("first " + args[0]);
        EventManager.EventHandler second = (type, args) => calls.Add("second " + args[0]);

        Assert.True(events.RegisterEventHandler(EventDefine.BallGameScoreChanged, first));
        Assert.True(events.RegisterEventHandler(EventDefine.BallGameScoreChanged, second));
        // The same delegate again returns false and adds no second call.
        Assert.False(events.RegisterEventHandler(EventDefine.BallGameScoreChanged, first));

        events.Fire(EventDefine.BallGameScoreChanged, 7);
        Assert.Empty(calls);

        events.Update();
        Assert.Equal(new[] { "first 7", "second 7" }, calls);
    }
}
