// Issue 4: levels — choose, enter, remove chains, win, lose, leave, hints — each started from the map and played
// by taps and drags. Where the board holds no group of the needed kind, the test makes one with the factory's
// colour change (as the refresh prop does); used moves are spent with the data's own IncreaseTimes.
using System.Collections.Generic;
using System.Linq;
using BallGame;
using UnityEngine;
using Xunit;
using static Session;

/// <summary>
/// Each fact runs its body through Isolated.Run, so every body starts from fresh game statics; the
/// body opens a Session at the map or inside a level and plays it with taps and drags, then checks
/// labels, lives, stars and the active window. Session.Chain finds and recolours the balls for each
/// drag, and Session.Play waits for the board to settle first. Spend, WaitFor and the Widget path
/// prefix are also used by LevelRuleTests through `using static LevelTests`.
/// </summary>
public class LevelTests
{
    [Fact]
    public void LevelIconOpensGoalsAndStarScoresOrAddLifeWithoutLives() => Isolated.Run(typeof(LevelTests), nameof(Choose));

    /// <summary>
    /// The goal view shows level 1's title, goal, ball icon and its three star scores. SubLife(5)
    /// then takes all five lives a fresh session holds (Enter sees 4 after one start), so the same
    /// icon opens AddLifeWidget instead of the goal view.
    /// </summary>
    static void Choose()
    {
        var s = new Session().Map(1);
        s.Tap(Icon(1));
        Assert.Equal("Level 1", s.Text("Widgets/GoalWidget/title"));
        Assert.Equal("Clear 15 balls", s.Text("Widgets/GoalWidget/desc"));
        Assert.Equal("icon_qiu", s.Get<UISprite>("Widgets/GoalWidget/Icons1/1").spriteName);
        Assert.Equal(new[] { "5", "10", "15" }, new[] { 1, 2, 3 }.Select(i => s.Text("Widgets/GoalWidget/Scores/" + i)));
        s.Tap("Widgets/GoalWidget/okBtn");

        Game.DataPool.m_LifeMng.SubLife(5);
        s.Tap(Icon(1));
        Assert.NotNull(s.Find("Widgets/AddLifeWidget"));
        Assert.Null(s.Find("Widgets/GoalWidget"));
        s.AssertNoErrors();
    }

    [Fact]
    public void StartTakesALifeOpensTheGameWindowAndFillsTheBoard() => Isolated.Run(typeof(LevelTests), nameof(Enter));

    /// <summary>
    /// The life, the window and the top bar's labels are checked straight after btnStart, before
    /// any wait. Only the ball count needs the 6 s, so that every ball has landed inside the box.
    /// </summary>
    static void Enter()
    {
        var s = new Session().Map(1);
        s.Tap(Icon(1));
        s.Tap("Widgets/GoalWidget/btnStart");
        Assert.Equal(4, Game.DataPool.m_LifeMng.GetLife());
        Assert.Equal(UINames.GameWindow, Game.UI.GetActivedWinName());
        Assert.Equal("Clear 15 balls", s.Text("Windows/GameWindow/MissionBar/Intro"));
        Assert.Equal("0/15", s.Label("Score"));
        Assert.Equal("20", s.Label("CurrentStep"));
        s.Wait(6f);
        Assert.Equal(BallGameDefine.InitBallCount, s.Balls<GeneralBall>().Count(InBox));
        s.AssertNoErrors();
    }

    [Fact]
    public void ChainOfThreeIsRemovedAndCountedTwoOrAnotherColourRemoveNothing() => Isolated.Run(typeof(LevelTests), nameof(Remove));

    /// <summary>
    /// A chain of two and a three-ball chain with a different third colour must each leave every
    /// ball in place and spend no move. Only a one-colour three scores 3 and takes the move count
    /// from 20 to 19.
    /// </summary>
    static void Remove()
    {
        var s = new Session().Play(1);
        List<GeneralBall> two = s.Chain(2);
        s.Drag(s.Ids(two));
        List<GeneralBall> mixed = s.Chain(3);
        // Picks Blue when the first ball is Red and Red otherwise, so the third ball never matches
        // the first.
        M.mFactory.ChangeGeneralBallColor(mixed[2].gameObject, mixed[0].CurrentColor == ObjectColor.Red ? ObjectColor.Blue : ObjectColor.Red);
        s.Drag(s.Ids(mixed));
        // Unity's overloaded == makes a destroyed object compare equal to null, so `b != null`
        // means the ball is still in play.
        Assert.All(two.Concat(mixed), b => Assert.True(b != null, "removed " + b.name));
        Assert.Equal("0/15", s.Label("Score"));
        Assert.Equal("20", s.Label("CurrentStep"));

        List<GeneralBall> three = s.Chain(3);
        s.Drag(s.Ids(three));
        Assert.All(three, b => Assert.True(b == null));
        Assert.Equal("3/15", s.Label("Score"));
        Assert.Equal("19", s.Label("CurrentStep"));
        // The refill runs after the drag returns, so the count is polled until the board is back
        // to InitBallCount.
        Assert.True(WaitFor(s, () => s.Balls<GeneralBall>().Count == BallGameDefine.InitBallCount));   // the refill loop
        s.AssertNoErrors();
    }

    // OnTouchRelease: 4-5 balls leave a bomb, 6-7 a big cross, 8 or more a colour ball, 3 nothing (level 3 has
    // 30 moves and no ball goal; the chains stay clear of its ice).
    [Fact]
    public void ChainLengthDecidesTheSpecialBallLeft() => Isolated.Run(typeof(LevelTests), nameof(Specials));

    /// <summary>
    /// Each chain is recoloured Red so that a special ball it leaves carries a known colour. The
    /// `before` snapshot separates that new ball from specials already on the board. For 3 the join
    /// of no balls gives "". Cross balls are named by their cross type, such as BigCross, and a
    /// colour ball reports colour None.
    /// </summary>
    static void Specials()
    {
        var s = new Session().Play(3);
        foreach (var (n, kind) in new[] { (3, ""), (4, "Bomb Red"), (6, "BigCross Red"), (8, "ColorBall None") })
        {
            List<BallObjectBase> before = s.Balls<BallObjectBase>();
            // Only balls above y = -3 are taken, which keeps the chains clear of level 3's ice.
            List<GeneralBall> chain = s.Chain(n, b => b.transform.position.y > -3f);
            foreach (GeneralBall b in chain) M.mFactory.ChangeGeneralBallColor(b.gameObject, ObjectColor.Red);
            s.Drag(s.Ids(chain));
            Assert.All(chain, b => Assert.True(b == null));
            Assert.Equal(kind, string.Join(",", s.Balls<BallBase>().Where(b => !(b is GeneralBall) && !before.Contains(b))
                .Select(b => (b is CrossBall c ? c.GetCrossBallType().ToString() : b.GetBallType().ToString()) + " " + b.CurrentColor)));
        }
        s.AssertNoErrors();
    }

    // Level 1: 15 balls to clear in 20 moves, stars at 5/10/15, so the 15th ball also gives the third star.
    // "Next level" returns to the map, which opens level 2's goals by itself; "Quit" after a later win opens nothing.
    [Fact]
    public void GoalMetPlaysOutTheMovesShowsScoreAndStarsSavesThemAndOpensTheNextLevel() => Isolated.Run(typeof(LevelTests), nameof(Win));

    /// <summary>
    /// The success box shows LevelScore, and the check that it exceeds the 15 balls cleared relies
    /// on the leftover moves scoring as they play out. Three stars are saved for level 1, level 2
    /// is opened on the map, and one second later its goal view appears by itself.
    /// </summary>
    static void Win()
    {
        var s = new Session().Play(1);
        WinLevel1(s);
        Assert.Equal(M.mBallGameData.fubenManager.LevelScore.ToString(), s.Text(Widget + "Level_Success/TotalScore"));
        Assert.True(M.mBallGameData.fubenManager.LevelScore > 15);
        Assert.Equal("win_Perfect", s.Get<UISprite>(Widget + "Level_Success/Sprite_Success").spriteName);
        Assert.Equal(3, Game.DataPool.m_LevelDataManager.GetLevelByIndex(1).StarCount);

        s.Tap(Widget + "Level_Success/Btn_NextLevel");
        Assert.Equal(UINames.MapWindow, Game.UI.GetActivedWinName());
        Assert.Equal(2, Framework.Data.LevelDataManager.GetLastLevel());
        Assert.True(s.Find(Icon(2)).GetComponent<Collider>().enabled);
        Assert.Equal("map_star1", s.Get<UISprite>(Icon(1) + "/Star/3").spriteName);
        s.Wait(1f);
        Assert.Equal("Level 2", s.Text("Widgets/GoalWidget/title"));

        // Level 1 is won a second time from the map; Btn_Quit then leaves no widget open, unlike
        // Next level.
        s.Tap("Widgets/GoalWidget/okBtn");
        s.Tap(Icon(1));
        s.Tap("Widgets/GoalWidget/btnStart");
        s.Wait(6f);
        WinLevel1(s);
        s.Tap(Widget + "Level_Success/Btn_Quit");
        s.Wait(1f);
        Assert.Equal(UINames.MapWindow, Game.UI.GetActivedWinName());
        Assert.Equal(0, s.Config._Widgets.childCount);
        s.AssertNoErrors();
    }

    // Five chains of 3 meet level 1's goal; the rest of the moves play out.
    static void WinLevel1(Session s)
    {
        // Five chains of three clear exactly the 15-ball goal with 5 of 20 moves used. The
        // remaining 15 moves then play out until usedTimesGet reaches 20 and mIsGameEnding drops.
        for (int i = 0; i < 5; i++) s.Drag(s.Ids(s.Chain(3)));
        Assert.True(s.Find(Widget + "Level_Success").activeInHierarchy);
        Assert.True(M.mBallGameData.usedTimesGet < 20 && M.mIsGameEnding);
        Assert.True(WaitFor(s, () => !M.mIsGameEnding && M.mBallGameData.usedTimesGet == 20));
        s.Wait(2f);
    }

    // Level 1 with its moves spent but one: the last move fails it.
    [Fact]
    public void OutOfMovesFailsExtraAddsFiveRetryCostsALifeQuitAsksThenMap() => Isolated.Run(typeof(LevelTests), nameof(Lose));

    /// <summary>
    /// Spend(19) leaves one move, so the drag is the 20th and ends the level with NoTimes.
    /// </summary>
    static void Lose()
    {
        var s = new Session().Play(1);
        Spend(19);
        s.Drag(s.Ids(s.Chain(3)));
        Assert.True(s.Find(Widget + "Level_Failure").activeInHierarchy);
        Assert.Equal(BallGameStatus.NoTimes, M.mResult.Status);

        // One AddTimes prop is given so that Btn_Extra can use it: the prop count returns to 0,
        // five moves are added and the game is unpaused.
        Game.DataPool.IncreaseProps(BallGamePropsType.Props_AddTimes, 1);
        s.Tap(Widget + "Level_Failure/Btn_Extra");
        Assert.Null(s.Find(Widget));
        Assert.Equal(0, Game.DataPool.GetPropsCountByType(BallGamePropsType.Props_AddTimes));
        Assert.Equal("5", s.Label("LastStep"));
        Assert.False(M.mIsPause);

        // Spending the five extra moves through the data alone brings the failure box back after
        // the 2 s wait.
        Spend(5);
        s.Wait(2f);
        // Retry costs a life: 4 after Play, 3 after Retry. The score and moves start over at 0/15
        // and 20.
        s.Tap(Widget + "Level_Failure/Btn_Retry");
        Assert.Null(s.Find(Widget));
        Assert.Equal(3, Game.DataPool.m_LifeMng.GetLife());
        Assert.Equal("0/15", s.Label("Score"));
        Assert.Equal("20", s.Label("CurrentStep"));

        // After a third loss, FailureQuit asks first while the game window stays active.
        // Confirming returns to the map with lives still at 3.
        Spend(20);
        s.Wait(2f);
        s.Tap(Widget + "Level_Failure/Btn_FailureQuit");
        Assert.True(s.Find(Widget + "LoseLife_Confirm").activeInHierarchy);
        Assert.Equal(UINames.GameWindow, Game.UI.GetActivedWinName());
        s.Tap(Widget + "LoseLife_Confirm/Btn_LoseLifeQuit");
        Assert.Equal(UINames.MapWindow, Game.UI.GetActivedWinName());
        Assert.Equal(3, Game.DataPool.m_LifeMng.GetLife());
        Assert.Equal("map_Hp2", s.Get<UISprite>("Windows/MapWindow/mapLifeBtn/4").spriteName);
        s.AssertNoErrors();
    }

    [Fact]
    public void MenuExitAsksOverTheBoardThenReturnsToTheMapHelpAndSettingsOpen() => Isolated.Run(typeof(LevelTests), nameof(Leave));

    /// <summary>
    /// Help and Setting open and close from the in-game menu without leaving the game window.
    /// </summary>
    static void Leave()
    {
        var s = new Session().Play(1);
        s.Tap("Windows/GameWindow/Menu/MenuButton");
        s.Tap("Windows/GameWindow/Menu/Help");
        Assert.NotNull(s.Find("Widgets/Helpwidget"));
        s.Tap("Widgets/Helpwidget/btnClose");
        s.Tap("Windows/GameWindow/Menu/Setting");
        Assert.NotNull(s.Find("Widgets/SettingWidget"));
        s.Tap("Widgets/SettingWidget/closeBtn");

        // the confirm's background takes the touch: a chain dragged behind it is not played until it closes
        s.Tap("Windows/GameWindow/Menu/Exit");
        // The ids are taken once and reused after the confirm closes; the same balls are still
        // there because the first drag removed none.
        string[] chain = s.Ids(s.Chain(3));
        s.Drag(chain);
        Assert.Equal("0/15", s.Label("Score"));
        Assert.Equal("20", s.Label("CurrentStep"));
        s.Tap(Widget + "Quit_Confirm/Btn_Close");
        Assert.Equal(UINames.GameWindow, Game.UI.GetActivedWinName());
        s.Drag(chain);
        Assert.Equal("3/15", s.Label("Score"));
        Assert.Equal("19", s.Label("CurrentStep"));
        s.Tap("Windows/GameWindow/Menu/Exit");
        s.Tap(Widget + "Quit_Confirm/Btn_EnsureQuit");
        Assert.Equal(UINames.MapWindow, Game.UI.GetActivedWinName());
        s.Wait(2f);
        // After the quit and a 2 s wait, no ball is left and the game background is hidden.
        Assert.Empty(s.Balls());
        Assert.False(s.Config.gameBackGround.activeSelf);
        s.AssertNoErrors();
    }

    [Fact]
    public void WaitingShowsARemovableGroupAndWithNoMoveTheBoardIsReshuffled() => Isolated.Run(typeof(LevelTests), nameof(Hints));

    static void Hints()
    {
        var s = new Session().Play(1);
        // Polls until some ball carries a TipsEffect child; WaitFor returns that list once it is
        // non-empty.
        List<GeneralBall> hinted = WaitFor(s, () => s.Balls<GeneralBall>().Where(b => b.ObjectStruct.EffectRoot.FindChild("TipsEffect") != null).ToList());
        Assert.True(hinted.Count >= 3);
        Assert.Contains(hinted.GroupBy(b => b.CurrentColor), g => g.Count() >= 3);

        // Recolour so that no ball has two touching balls of its colour: no move is left.
        List<GeneralBall> old = s.Balls<GeneralBall>();
        // Balls are recoloured bottom-up, and each gets the colour least used by
        // already-recoloured balls within 1.3. OrderBy is stable, so ties go to the earlier
        // colour: with Red twice and Blue once nearby, Green is chosen.
        var colours = new[] { ObjectColor.Green, ObjectColor.Red, ObjectColor.Blue, ObjectColor.Yellow, ObjectColor.Purple };
        var done = new List<GeneralBall>();
        foreach (GeneralBall b in old.OrderBy(b => b.transform.position.y))
        {
            var near = done.Where(o => Vector2.Distance(o.transform.position, b.transform.position) < 1.3f).ToList();
            M.mFactory.ChangeGeneralBallColor(b.gameObject, colours.OrderBy(c => near.Count(o => o.CurrentColor == c)).First());
            done.Add(b);
        }
        // Once mNoCanSave shows, the next 3 s must destroy every old ball and deal a full board.
        Assert.True(WaitFor(s, () => M.window.mNoCanSave.activeSelf));
        s.Wait(3f);
        Assert.All(old, b => Assert.True(b == null));
        Assert.Equal(BallGameDefine.InitBallCount, s.Balls<GeneralBall>().Count);
        s.AssertNoErrors();
    }

    // Level 9 drops two fire balls once its first balls are in (DropOtherBalls); left before that, it drops none.
    [Fact]
    public void FireBallsDropOnLevelNineAndNotAfterLeaving() => Isolated.Run(typeof(LevelTests), nameof(Drop));

    /// <summary>
    /// After Play's 6 s two fire balls are already in, and two more are awaited.
    /// </summary>
    static void Drop()
    {
        var s = new Session().Play(9);
        Assert.Equal(2, s.Balls<FireBall>().Count);
        WaitFor(s, () => s.Balls<FireBall>().Count == 4);
        s.Tap("Windows/GameWindow/Menu/MenuButton");
        s.Tap("Windows/GameWindow/Menu/Exit");
        s.Tap(Widget + "Quit_Confirm/Btn_EnsureQuit");

        // Entered again and left at once, the level never drops its fire balls: after 6 s no ball
        // at all is in play.
        s.Tap(Icon(9));
        s.Tap("Widgets/GoalWidget/btnStart");
        Assert.Equal(2, s.Balls<FireBall>().Count);
        s.Tap("Windows/GameWindow/Menu/MenuButton");
        s.Tap("Windows/GameWindow/Menu/Exit");
        s.Tap(Widget + "Quit_Confirm/Btn_EnsureQuit");
        s.Wait(6f);
        Assert.Empty(s.Balls());
        s.AssertNoErrors();
    }

    // --- helpers

    // The data's own move count, as a save does (no chain needed).
    internal static void Spend(int moves)
    {
        // Each call counts one used move, just as a played chain would, without touching the
        // board.
        for (int i = 0; i < moves; i++) M.mBallGameData.IncreaseTimes();
    }

    // Frames in 0.1 s steps until what returns something (a non-empty list, true), at most 15 s.
    internal static T WaitFor<T>(Session s, System.Func<T> what)
    {
        // 150 steps of 0.1 s make the 15 s limit. The first check runs before any wait, so a
        // condition already true returns at once.
        for (int i = 0; i < 150; i++, s.Wait(0.1f))
        {
            T got = what();
            // A bool counts when true, a collection when non-empty, and anything else when
            // non-null. A value type such as an int is never null, so it returns on the first
            // check.
            if (got is bool ok ? ok : got is System.Collections.ICollection c ? c.Count > 0 : got != null) return got;
        }
        // Assert.Fail throws, so the return below it is never reached.
        Assert.Fail("waited 15 s");
        return default;
    }

    /// <summary>
    /// The path prefix of the clearing widget, where the success, failure and confirm panels sit.
    /// </summary>
    internal const string Widget = "Windows/GameWindow/WidgetRoot/ClearingWidget/";
}
