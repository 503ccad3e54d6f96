/*
 * Plays single race scenes and checks each interface part against game state. Swipes are checked
 * against the bike's turn value and position, and the ghost's gap against both progress bars.
 * Pause toggles are checked against PlayerPrefs and the bike's flags. The result window's buttons
 * and the daily summary's bike sale are checked against the mission list, the garage and Hard.
 * Inherited helpers set each scene up, and Step or StepUntil advance frames until the expected
 * state shows.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

// The race scene's parts: swipe steering, the ghost's gap, the pause window's options, the results' buttons and the
// daily summary's super sale.
public class RaceSceneTests : GameTest
{
    [Fact]
    public void SwipeToTheLeftChangesTheBikesLane()
    {
        // A 70 pixel drag to the left, from x 400 to 330, must set turnValue to -1 at once. The
        // lane change then shows as z rising by more than 2, with traffic cleared every step so
        // that no car blocks it.
        StartRace(Global.PlayModeType.one_line, steering: 2);
        var swipe = UI.swipe.GetComponent<SwipeController>();
        Assert.True(swipe.gameObject.activeInHierarchy);
        float z = Bike.transform.position.z;
        swipe.OnTouchDown(new Vector3(400f, 300f, 0f));
        swipe.OnTouchDrag(new Vector3(330f, 300f, 0f));
        Assert.Equal(-1f, Bike.turnValue);
        StepUntil(() => { ClearTraffic(); return Bike.transform.position.z > z + 2f; }, 60);
        swipe.OnTouchUp();
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void GhostsGapFollowsBothProgresses()
    {
        // After sign-in, the test waits for the stage menu's online player to appear before
        // starting the ghost race.
        SocialStandIn.SignIn("Rider");
        PlayerPrefs.SetInt("acceleration", 1); // manual: the bike waits at the start while the ghost rides on
        PlayerPrefs.SetInt("tutorialNormalTilt", 1);
        PickStage(0);
        var stage = MenuController.instance.paneStageMenu.GetComponent<MultiplayerStage>();
        StepUntil(() => stage.OnlinePlayer.activeSelf, 120);
        Touch(stage.GetComponentInChildren<ButtonMultiplayer>());
        WaitForRace();
        var line = StageDistanceMultiplayerLine.Instance;
        var stats = UI.statisticsMultiplayer;
        float finish = InGameTSVManager.instance.StageFinishDistance(0);

        // the ghost gets ahead: the gap is negative and grows as the ghost rides away
        StepUntil(() => Multiplayer.Distance < -10f, 300);
        // While the ghost leads, Distance is negative, and 30 steps later it must be lower still.
        // The label shows it rounded to whole metres with an m suffix.
        float behind = Multiplayer.Distance;
        Step(30);
        Assert.True(Multiplayer.Distance < behind, behind + " -> " + Multiplayer.Distance);
        Assert.Equal(Multiplayer.Distance.ToString("0") + "m", line.distance.text);

        // the player rides past the ghost: the gap turns positive, as far ahead as the two bars say
        RideTo((stats.percentage + 0.2f) * finish);
        Step(3);
        float gap = (stats.local._Progress.localScale.x - stats.percentage) * line.maxDistance;
        Assert.True(Multiplayer.Distance > 0f && Mathf.Abs(Multiplayer.Distance - gap) < 0.02f * line.maxDistance, Multiplayer.Distance + " vs " + gap);
        Assert.Equal(Multiplayer.Distance.ToString("0") + "m", line.distance.text);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void PauseWindowOptionsChangeAndSaveSteeringAccelerationLightsHornAndLanguage()
    {
        // From acceleration 0 and steering 0, each toggle is tapped once. Lights and horn save 0
        // at once and flip back to 1 on a second tap, and the labels follow. Steering and
        // acceleration must read 1 after Resume.
        StartRace(Global.PlayModeType.one_line, acceleration: 0, steering: 0);
        Tap(UI.gameObject, "PauseButton");
        var options = UI.pauseWindow.GetComponent<GameOptionController>();
        string tilt = options.textSteering.text;
        Assert.Equal(new[] { "ON", "ON" }, new[] { options.textLight.text, options.textHorn.text });
        Tap(UI.pauseWindow, "ToggleSteering");
        Tap(UI.pauseWindow, "ToggleAcceleration");
        Assert.NotEqual(tilt, options.textSteering.text);
        Assert.Equal(Translations.Get("button_settings_Acceleration_manual"), options.textAcceleration.text);
        Tap(UI.pauseWindow, "ToggleLights");
        Tap(UI.pauseWindow, "ToggleHorn");
        Assert.Equal(0, PlayerPrefs.GetInt("lights", 1));
        Assert.Equal(0, PlayerPrefs.GetInt("horn", 1));
        Assert.Equal("OFF", options.textLight.text);
        Assert.Equal("OFF", options.textHorn.text);
        Tap(UI.pauseWindow, "ToggleLights");
        Assert.Equal(1, PlayerPrefs.GetInt("lights", 1));
        Assert.Equal("ON", options.textLight.text);
        // The language popup opens over the pause window. Choosing the de flag saves it, closes
        // the popup and leaves the pause window open.
        Tap(UI.pauseWindow, "ToggleLanguage");
        Assert.True(UI.languagePopup.activeSelf);
        Tap(UI.languagePopup.GetComponent<LanguagePopup>().buttons.First(b => b.lang == "de").gameObject, "Flag");
        Assert.Equal("de", PlayerPrefs.GetString("lang"));
        Assert.False(UI.languagePopup.activeSelf);
        Assert.True(UI.pauseWindow.activeSelf);

        Tap(UI.pauseWindow, "ResumeButton");
        Assert.Equal(1, PlayerPrefs.GetInt("steering"));
        Assert.Equal(1, PlayerPrefs.GetInt("acceleration"));
        // Both flags must be false after the toggles: no auto acceleration and no tilt steering.
        Assert.False(Bike.autoAcceleration || Bike.tiltSteering);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void ResultButtonsListTheStagesMissionsShareAndOpenTheGarage()
    {
        StartStory(0);
        // Riding 400 past the finish ends the stage, and the test waits until every summary button
        // is active before tapping any.
        RideTo(InGameTSVManager.instance.StageFinishDistance(0) + 400f);
        var summary = UI.resultWindow.GetComponentInChildren<StageSummary>(true);
        StepUntil(() => summary.buttons.All(b => b.activeSelf), 200);
        var result = summary.GetComponentInChildren<ResultWindow>();
        int missions = result.GetComponentsInChildren<MissionUI>().Length;
        Tap(result.gameObject, "ShowMissions");
        // ShowMissions must add one MissionUI for each of the current stage's available missions
        // to those already shown.
        Assert.Equal(missions + StageController.Current.AvailableMissions.Length, result.GetComponentsInChildren<MissionUI>().Length);

        Tap(result.gameObject, "ShareScore");
        Step(20);
        // Sharing must reach shareFb within 20 steps. The garage tap must then reach the menu's
        // garage pane with no logged errors.
        Assert.True(Called("shareFb"));
        Tap(result.gameObject, "GoToGarage");
        StepUntil(() => MenuController.instance != null && MenuController.instance.paneGarage.activeSelf, 600);
        AssertNoErrors();
        Assert.Empty(Exceptions);
    }

    // A lost daily race: the summary offers a bike for gold; short of gold, the gold offers show and a paid pack
    // makes up the price; then the bike is bought after a cancelled first try.
    [Fact]
    public void SuperSaleBikeAsksForGoldThenBuysTheBike()
    {
        Boot();
        var race = StartDailyRace().dailyQuestRaceInfo;
        RideTo(race.finishDistance + 10);
        StepUntil(() => Game.gameOver, 30);
        Step(2);
        var sale = UI.dailyQuestSummaryController.superSaleBike;
        Assert.True(sale.gameObject.activeInHierarchy);
        // The sale's bike is found by its display name, and its premium price is what the later
        // purchase must take from Hard.
        int bike = System.Array.FindIndex(CarsData.instance.cars, c => c.displayName == sale.bikeName.text);
        int price = InGameTSVManager.instance.GetCarPremiumPrice(bike);
        Touch(sale);
        var gold = UI.GetComponentInChildren<BuyCurrencyPopup>(true);
        var buy = UI.GetComponentInChildren<BuyPopup>(true);
        Assert.True(gold.gameObject.activeSelf);
        Assert.False(buy.gameObject.activeSelf);
        // The first touch opens the gold offers, not the buy popup. Hard3 with a successful pay
        // result adds gold. Hard is captured only after that, so the bike's price is the only
        // difference left to check.
        Tap(gold.gameObject, "Hard3");
        AdPayCallback.Instance.handleResult("1,16,com.syrivex.and.best_moto_race.iap.iap_hard_3");
        Tap(gold.gameObject, "Close");
        Assert.False(gold.gameObject.activeSelf);
        long hard = Hard;

        // Now the sale opens the buy popup. Cancel must close it and leave the bike locked, and a
        // second try with Buy unlocks it for exactly the price.
        Touch(sale);
        Assert.True(buy.gameObject.activeSelf);
        Tap(buy.gameObject, "Cancel");
        Assert.False(buy.gameObject.activeSelf || Saved(bike).available);
        Touch(sale);
        Tap(buy.gameObject, "Buy");
        Assert.True(Saved(bike).available);
        Assert.Equal(hard - price, Hard);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void StageMenusBottomPanelSlidesIntoView()
    {
        PickStage(0);
        // The starting pivot is captured, and the slide into view shows as its y dropping by more
        // than 0.5.
        var panel = (RectTransform)Object.FindObjectOfType<SlidingPanelByPivot>().transform;
        Vector2 hidden = panel.pivot;
        StepUntil(() => panel.pivot.y < hidden.y - 0.5f, 60);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void TimeGatesFloatingTextFadesOut()
    {
        StartRace(Global.PlayModeType.time_challenge);
        // After one step, exactly one FloatingText must be active, since Single throws on none or
        // several. Its material alpha must then fall below 0.5 within the wait.
        UI.ShowFloatingTextTimer("5");
        Step();
        var text = Object.FindObjectsOfType<FloatingText>().Single(t => t.gameObject.activeSelf).GetComponent<Renderer>();
        StepUntil(() => text.material.color.a < 0.5f, 30);
        Assert.Empty(Exceptions);
    }
}
