/*
 * These are the keys of EventManager's handler table: an Event's eventType picks which registered
 * handlers InvokeImmediate calls.
 */
namespace Framework.Event
{
    public enum EventDefine
    {
        DiamondCountChanged,
        BallGameLifeChanged,
        BallGameRefreshPropsCount,
        BallGameOnPropsUsed,
        BallGameQuitPropsMode,
        BallGameResultWait,
        BallGameScoreChanged,
        BallGameTimesUpdated,
        BallGameWinAnimFinished,
        BallGameFailureAnimDownFinished,
        GiftBagOpend,
        Global_ChangeLanguage,
    }
}
