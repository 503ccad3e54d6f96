/*
 * Starts races in each mode and checks clocks, lives, lane direction, scoring, missions and the
 * first-race tutorial through the static Game, UI and Bike objects. Tests steer a race by setting
 * positions and fields directly (RideTo, ClearTraffic, PlaceCar, Game.gameTime) and then step
 * frames until a condition holds or a step limit runs out. TimeAddedAt measures a time gate's
 * bonus over a two-unit ride around the gate.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Job 7: the modes' rules, stage time gates and missions; job 16: the first race's tutorial.
public class ModeTests : GameTest
{
    // The race time a time gate adds as the bike rides through it.
    static float TimeAddedAt(float gate)
    {
        // The clock is read 1 unit before the gate and again 1 unit past it. The ride between the
        // readings costs a little time in a countdown, so the result is just under the bonus. For
        // a 10 s bonus, callers accept 9.9 to 10.
        RideTo(gate - 1f);
        float before = Game.gameTime;
        RideTo(gate + 1f);
        return Game.gameTime - before;
    }

    [Fact]
    public void TimeChallengeCountsDownAndEndsAtTimeOut()
    {
        StartRace(Global.PlayModeType.time_challenge);
        Assert.True(UI.timeText.gameObject.activeSelf);
        Assert.False(UI.heartBits.transform.parent.gameObject.activeSelf);
        // After thirty steps the countdown is expected between 80 and 89.5.
        Step(30);
        Assert.InRange(Game.gameTime, 80f, 89.5f);
        // Setting the clock near zero ends the race within ten steps. The revive window follows,
        // with the clock shown as 0.
        Game.gameTime = 0.1f;
        StepUntil(() => Game.gameOver, 10);
        StepUntil(() => UI.reviveWindow.gameObject.activeSelf, 10);
        Assert.Equal("0", UI.timeText.text);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void OneLineHasLivesAndNoClockAndNoWrongWay()
    {
        StartRace(Global.PlayModeType.one_line);
        StepUntilSpeed(80f);
        Assert.False(UI.timeText.gameObject.activeSelf);
        Assert.True(UI.heartBits.transform.parent.gameObject.activeSelf);
        // In one-line mode no track runs backward.
        Assert.True(Game.tracks.All(t => !t.backward));
        ClearTraffic();
        // The bike is placed on track 1's centre. After 30 steps the clock still reads 90 and no
        // wrong-way time has accrued.
        Bike.transform.position = new Vector3(Bike.transform.position.x, 0f, Game.tracks[1].GetCenter());
        Step(30);
        Assert.Equal(90f, Game.gameTime);
        Assert.Equal(0f, Game.oppositeDirectionTime);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void TwoLineHasOncomingLanesWhereRidingScoresWrongWayAndPassesScoreOvertakes()
    {
        StartRace(Global.PlayModeType.two_line);
        // Tracks 0 and 1 carry oncoming traffic, and track 2 runs the bike's way.
        Assert.True(Game.tracks[0].backward && Game.tracks[1].backward && !Game.tracks[2].backward);
        StepUntilSpeed(110f);
        ClearTraffic();
        float z = Game.tracks[1].GetCenter();
        Bike.transform.position = new Vector3(Bike.transform.position.x, 0f, z);
        // An oncoming car 8 units ahead and 1.8 to the side is passed for one overtake, which
        // shows +400. Staying on track 1 afterwards builds wrong-way time and distance.
        var oncoming = PlaceCar(8f, z + 1.8f);
        oncoming.backward = true;
        StepUntil(() => Bike.overTaked == 1, 30);
        Assert.Contains("+400", FloatingTexts());
        Step(20);
        Assert.True(Game.oppositeDirectionTime > 0.3f && Game.wrongWayDistance > 0f);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void WheelieAtSpeedCountsItsDistanceAndSpeedingUntilItDropsThenCoolsDown()
    {
        StartRace(Global.PlayModeType.one_line);
        var wheelie = (OneWheelDrivingButton)UI.hornButton;
        // A touch below speed does not lift the front wheel.
        wheelie.OnTouchDown(Vector3.zero);
        Assert.False(OneWheelDrivingButton.IsOnOneWheel);
        StepUntilSpeed(110f);
        Step(1);
        wheelie.OnTouchDown(Vector3.zero);
        Assert.True(OneWheelDrivingButton.IsOnOneWheel);
        // Traffic is cleared on every step so no car ends the wheelie, and the test waits up to 90
        // steps for it to drop.
        StepUntil(() => { ClearTraffic(); return !OneWheelDrivingButton.IsOnOneWheel; }, 90);
        Assert.True(OneWheelDrivingButton.s_DistanceTravelled > 30f && OneWheelDrivingButton.s_SpeedingTime > 1f);
        Assert.True(OneWheelDrivingButton.TotalMoney > 0);
        // Ten steps after the drop, a new touch still does not lift the wheel, which the test
        // treats as a cooldown.
        Step(10);
        wheelie.OnTouchDown(Vector3.zero);
        Assert.False(OneWheelDrivingButton.IsOnOneWheel);
        Assert.Empty(Exceptions);
    }

    // Story stage 3 (index 2) is a time challenge with time gates and an overtake mission, picked on the menu's map.
    [Fact]
    public void StoryTimeChallengeGateAddsTimeAndOvertakesCountForTheMission()
    {
        StartStory(2);
        Assert.Equal(Global.PlayModeType.time_challenge, Global.playModeType);
        var sheets = InGameTSVManager.instance;
        Assert.True(Global.isStoryMode);
        // At the start, the clock is above 20 and at most twice the sheet's initial time for stage
        // index 2.
        Assert.True(Game.gameTime > 20f && Game.gameTime <= sheets.StageInitTime(2) * 2);

        Assert.InRange(TimeAddedAt(sheets.TimeGatesDistances(2)[0]), sheets.TimeGateBonus(2)[0] - 0.1f, sheets.TimeGateBonus(2)[0]);
        // The floating text shows the bonus cut to whole seconds: a 5.9 bonus would show +5.
        Assert.Contains("+" + (int)sheets.TimeGateBonus(2)[0], FloatingTexts());

        StepUntilSpeed(110f);
        ClearTraffic();
        // A car 1 unit ahead and 1.8 to the side is overtaken. This raises the overtake mission's
        // progress to 1 and its text to 1/condition.
        PlaceCar(1f, Bike.transform.position.z + 1.8f);
        StepUntil(() => Bike.overTaked == 1, 60);
        Assert.Equal(1, StageController.Current.Overtake.Progress);
        Assert.Equal("1/" + StageController.Current.Overtake.Condition, StageController.Current.Overtake.UI.GetComponentsInChildren<TextMesh>(true).Select(t => t.text).First(t => t.Contains("/")));
        AssertNoErrors();
        Assert.Empty(Exceptions);
    }

    // The daily race, started from the menu's daily quest: its gates add time and reaching its distance ends it.
    [Fact]
    public void DailyRaceGatesAddTimeAndItsDistanceFinishesTheRace()
    {
        Boot();
        PlayerPrefs.SetInt("tutorialAutoTilt", 1);
        PlayerPrefs.SetInt("racesPlayed", 5);
        var race = StartDailyRace().dailyQuestRaceInfo;
        // The clock starts no more than 5 s below the daily race's starting time.
        Assert.True(Game.gameTime <= race.stageStartingTime && Game.gameTime > race.stageStartingTime - 5f);
        foreach (int gate in new[] { 0, 1 })
            Assert.InRange(TimeAddedAt(race.timeGatesDistances[gate]), race.timeGateBonuses[gate] - 0.1f, race.timeGateBonuses[gate]);
        // At 400 units short of the finish the race is still on. At 1 unit past the finish it ends
        // and the daily summary opens.
        RideTo(race.finishDistance - 400f);
        Assert.False(Game.gameOver);
        RideTo(race.finishDistance + 1f);
        Assert.True(Game.gameOver);
        Assert.True(UI.dailyQuestSummaryController.gameObject.activeSelf);
        AssertNoErrors();
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void FirstRaceWalksThroughTheTutorialAfterTheSteeringChoice()
    {
        Boot();
        // With zero races played, StartGame runs the first-race flow, and the steering choice
        // appears inside the race.
        PlayerPrefs.SetInt("racesPlayed", 0);
        Global.playModeType = Global.PlayModeType.one_line;
        Global.sceneType = Global.SceneType.suburbs;
        Global.isStoryMode = false;
        MenuController.instance.StartGame();
        WaitForRace(false);
        StepUntil(() => UI.paneControllsSelect.activeSelf, 150);
        var tutorial = UI.tutorialController;
        Assert.True(tutorial.gameObject.activeSelf && TutorialController.tutorialOn);
        // Choosing buttons stores steering as 1 and moves the tutorial to the slow-down hint with
        // the big brake button.
        Tap(UI.paneControllsSelect, "SelectButtons");
        StepUntil(() => tutorial.tutorialText.text == Translations.Get("tutorial_slowDown"), 10);
        Assert.False(UI.paneControllsSelect.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("steering"));
        Assert.True(tutorial.bigButtonBrakeRight.activeSelf);

        // the hint's button touched as soon as the hint shows: the next hint follows and stays
        UI.bigBrakeButton.OnTouchDown(Vector3.zero);
        StepUntil(() => tutorial.tutorialText.text == Translations.Get("tutorial_turnLeft"), 10);
        UI.bigBrakeButton.OnTouchUp();
        Step(5);
        Assert.Equal(Translations.Get("tutorial_turnLeft"), tutorial.tutorialText.text);
        Assert.False(tutorial.bigButtonBrakeRight.activeSelf);
        // The race does not count as started while hints remain. Only after the right turn does
        // the tutorial end, the game start and tutorialAutoButtons get saved as 1.
        Assert.False(Game.GameStarted);
        var left = UI.leftArrow.GetComponent<TurnButton>();
        left.OnTouchDown(Vector3.zero);
        StepUntil(() => tutorial.tutorialText.text == Translations.Get("tutorial_turnRight"), 10);
        left.OnTouchUp();
        Step(5);
        Assert.False(Game.GameStarted);
        var right = UI.rightArrow.GetComponent<TurnButton>();
        right.OnTouchDown(Vector3.zero);
        StepUntil(() => !TutorialController.tutorialOn, 10);
        right.OnTouchUp();
        Assert.True(Game.GameStarted);
        Assert.Equal(1, PlayerPrefs.GetInt("tutorialAutoButtons"));
        AssertNoErrors();
        Assert.Empty(Exceptions);
    }
}
