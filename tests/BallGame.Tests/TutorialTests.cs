// Issue 7: the tutorial on level 2 (services.md §1b, ballcore.md J6). fuben_city row 2: BallNewPlayer
// "1-1|2|3-201-4" (guide balls 1,2,3; the props step 201 = the bomb button; then ball 4), GuideInfo "1|3|4|2"
// (three bubbles, then the picture). Only the guided balls can be dragged; each removal is the next step.
using System.Linq;
using BallGame;
using UnityEngine;
using Xunit;
using static Session;

public class TutorialTests
{
    const string Bubble = "Widgets/GuideWidget/btn/text";

    // A fresh game where level 1 is won (`won` more levels too), then into level 2 from the map.
    static Session EnterLevel2(int won = 1)
    {
        var s = new Session();
        for (int level = 1; level <= won; level++) Game.DataPool.m_LevelDataManager.UpdateLevelStarByIndex(level, 3);
        return s.Play(2, 3);
    }

    static BallGameGuideManager Guide => M.mGuideManager;

    [Fact]
    public void TutorialRunsFromTheGuideBallsThroughThePropsStepIntoNormalPlay() => Isolated.Run(typeof(TutorialTests), nameof(Run));

    static void Run()
    {
        var s = EnterLevel2();
        BallGameWindow window = M.window;

        // Step 1: the 50 balls of ballgame_guide, the three red ones lit, the hand and the text bubble; no bars.
        Assert.True(M.mIsGuideLevel);
        Assert.Equal(50, s.Balls().Count);
        Assert.All(new[] { "1", "2", "3" }, id => Assert.Equal(ObjectColor.Red, s.Ball(id).CurrentColor));
        Assert.True(Vector3.Distance(M.mBallGameSceneManager.GetBlockPos(2, 1), s.Ball("2").transform.position) < 0.1f);
        Assert.True(Lit(s.Ball("1")) && Lit(s.Ball("2")) && Lit(s.Ball("3")) && !Lit(s.Ball("4")));
        Assert.True(M.mBallGameSceneManager.popGo.activeSelf);
        Assert.Equal("Drag across the three red balls to clear them!", s.Get<UILabel>(Bubble).text);
        Assert.False(s.Find("Windows/GameWindow/TopBar").activeSelf);

        // Step 2, the props step: the guide button and hand sit on the bomb button; one bomb is given.
        s.Drag("1", "2", "3");
        Assert.Equal(47, s.Balls().Count);
        Assert.Equal(2, Guide.CurrGuideStep);
        Assert.True(window.mPropsGuideMask.activeSelf);
        Vector3 bomb = window.mPropsButtons[(int)BallGamePropsType.Props_Bomb - 1].transform.localPosition;
        Assert.Equal(bomb, window.mPropsGuideButton.transform.localPosition);
        Assert.Equal(bomb + new Vector3(-80f, -60f, 0f), window.mPropsGuideHand.transform.localPosition);
        Assert.Equal(1, Game.DataPool.GetPropsCountByType(BallGamePropsType.Props_Bomb));
        Assert.Equal("Tap the bomb button under the box.", s.Get<UILabel>(Bubble).text);

        // Step 3: ball 4 is lit; a tap on it makes it a bomb and uses the bomb.
        s.Tap("Windows/GameWindow/PropsGuideMask/Button");
        Assert.False(window.mPropsGuideMask.activeSelf);
        Assert.Equal("Now tap the pointed ball to turn it into a bomb!", s.Get<UILabel>(Bubble).text);
        Assert.True(Lit(s.Ball("4")));
        s.Drag("4");
        Assert.IsType<BombBall>(s.Ball("4"));
        Assert.Equal(0, Game.DataPool.GetPropsCountByType(BallGamePropsType.Props_Bomb));

        // Step 4: the picture, then its button ends the tutorial and brings back the bars.
        Assert.False(M.mIsGuideLevel);
        GuideWidget picture = s.Get<GuideWidget>("Widgets/GuideWidget");
        Assert.NotNull(picture.photoBackground.mainTexture);
        s.Tap("Widgets/GuideWidget/button");
        Assert.Null(s.Find("Widgets/GuideWidget"));
        Assert.Equal(BallGameGuideStep.OnGuideFinished, Guide.CurrGuideState);
        Assert.True(s.Find("Windows/GameWindow/TopBar").activeSelf);
        Assert.Equal("3/15", s.Get<UILabel>("Windows/GameWindow/TopBar/Score").text);

        // Normal play: any chain of three or more.
        s.Drag("5", "6", "13", "12");
        Assert.Equal("7/15", s.Get<UILabel>("Windows/GameWindow/TopBar/Score").text);
        s.AssertNoErrors();
    }

    // In a ball step only the step's guided balls are taken: a good chain of other balls is refused and costs
    // no move, and the bubble can't be tapped past the step. In the props step's target step a tap on another
    // ball does nothing and the step waits on.
    [Fact]
    public void OnlyTheStepsGuidedBallsMoveTheTutorialOn() => Isolated.Run(typeof(TutorialTests), nameof(OnlyGuided));

    static void OnlyGuided()
    {
        var s = EnterLevel2();
        s.Drag("5", "6", "13", "12");
        Assert.NotNull(s.Host.Tap("Widgets/GuideWidget/btn"));
        Assert.Equal(50, s.Balls().Count);
        Assert.Equal(1, Guide.CurrGuideStep);
        Assert.Equal("20", s.Get<UILabel>("Windows/GameWindow/TopBar/CurrentStep").text);

        s.Drag("1", "2", "3");
        s.Tap("Windows/GameWindow/PropsGuideMask/Button");
        s.Drag("5");
        Assert.IsType<GeneralBall>(s.Ball("5"));
        Assert.Equal(3, Guide.CurrGuideStep);
        Assert.True(Guide.IsPropsGuideMode());
        Assert.Equal(1, Game.DataPool.GetPropsCountByType(BallGamePropsType.Props_Bomb));
    }

    // The tutorial runs only when level 2 is the newest level: replayed later, level 2 is normal play.
    [Fact]
    public void TutorialIsSkippedWhenLevel2IsNoLongerTheNewest() => Isolated.Run(typeof(TutorialTests), nameof(Replay));

    static void Replay()
    {
        var s = EnterLevel2(won: 2);
        Assert.False(M.mIsGuideLevel);
        Assert.Null(s.Find("Widgets/GuideWidget"));
        Assert.True(s.Find("Windows/GameWindow/TopBar").activeSelf);
        Assert.True(s.Find("Windows/GameWindow/PropsBar").activeSelf);
    }
}
