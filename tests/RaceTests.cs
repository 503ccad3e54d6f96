using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// A race started the way the menu starts it, in the race scene the Host builds; the exceptions the game logs are kept.
public abstract class RaceTest : GameTest, IDisposable
{
    protected readonly List<string> Errors = new List<string>();

    protected RaceTest()
    {
        Application.logMessageReceived += OnLog;
    }

    void OnLog(string message, string stack, LogType type)
    {
        if (type == LogType.Exception || type == LogType.Error) Errors.Add(message + "\n" + stack);
    }

    void IDisposable.Dispose()
    {
        Application.logMessageReceived -= OnLog;
        Dispose();
    }

    protected static GameController Game { get { return GameController.instance; } }
    protected static PlayerCarControl Bike { get { return GameController.instance.playerObj; } }
    protected static GameInterface UI { get { return GameInterface.instance; } }

    // Boot, then the menu's StartGame (tutorials done): loader_scene, then the race scene, until the race has started.
    protected void StartRace(Global.PlayModeType mode, int acceleration = 0, int steering = 0, int lives = 1, float nearMissBonus = 1f)
    {
        Boot();
        PlayerPrefs.SetInt("acceleration", acceleration);
        PlayerPrefs.SetInt("steering", steering);
        foreach (var key in new[] { "tutorialAutoTilt", "tutorialAutoButtons", "tutorialAutoSwipe", "tutorialNormalTilt", "tutorialNormalButtons", "tutorialNormalSwipe" })
            PlayerPrefs.SetInt(key, 1);
        PlayerPrefs.SetInt("racesPlayed", 5);
        var bike = GarageController.CurrentCarInfo;
        bike.totalLives = lives;
        bike.nearMissBonus = nearMissBonus;
        bike.Save();
        Global.playModeType = mode;
        Global.sceneType = Global.SceneType.suburbs;
        Global.isStoryMode = false;
        MenuController.instance.StartGame();
        WaitForRace();
    }

    protected void WaitForRace(bool started = true)
    {
        StepUntil(() => GameController.instance != null);
        Errors.Clear();
        if (started) StepUntil(() => Game.GameStarted);
    }

    // The bike speeds up on a road kept clear of traffic, so no random crash comes first.
    protected void StepUntilSpeed(float speed)
    {
        StepUntil(() =>
        {
            ClearTraffic();
            return Bike.currentSpeed >= speed;
        }, 600);
    }

    // A story stage picked on the menu's map (garage, stage select, the stage's pin) and played.
    protected void StartStory(int stage)
    {
        PlayerPrefs.SetString("dailyLastDate", DateTime.Now.ToString());
        PlayerPrefs.SetInt("MenuTutorialProgress", 2);
        PlayerPrefs.SetInt("tutorialAutoTilt", 1);
        PlayerPrefs.SetInt("racesPlayed", 5);
        Boot();
        var menu = MenuController.instance;
        menu.OpenGarage();
        StepUntil(() => menu.paneGarage.activeSelf, 60);
        menu.OpenStageSelect();
        Step(20);
        menu.panStageCamera.mapStageControllers[stage].SelectStage(false);
        StageController.s_StageMenu.PlayStage();
        WaitForRace();
    }

    // The bike covers the metres to the given race distance within one frame (on a road cleared of traffic).
    protected static void RideTo(float distance)
    {
        ClearTraffic();
        Bike.transform.position += Vector3.right * (distance - Game.distanceTravelled) * 1.33f;
        Step(1);
    }

    protected static void ClearTraffic()
    {
        foreach (var car in GameObject.FindGameObjectsWithTag("TrafficCar")) UnityEngine.Object.DestroyImmediate(car);
    }

    // A traffic car of the scene's prefab at x ahead of the bike (negative: behind) and at z beside it.
    protected static TrafficCar PlaceCar(float x, float z)
    {
        var car = UnityEngine.Object.Instantiate(Game.trafficCars[0]).GetComponent<TrafficCar>();
        car.transform.position = new Vector3(Bike.transform.position.x + x, 0f, z);
        car.trackIndex = 1;
        return car;
    }

    protected static string[] FloatingTexts()
    {
        return UnityEngine.Object.FindObjectsOfType<FloatingText>().Where(t => t.gameObject.activeSelf).Select(t => t.textMesh.text).ToArray();
    }

    protected static void Touch(Multitouchable control)
    {
        control.OnTouchDown(Vector3.zero);
        control.OnTouchUp();
    }

    protected static GameButton ButtonOf(Component window, string method)
    {
        return window.GetComponentsInChildren<GameButton>(true).First(b => b.methodName == method);
    }

    protected void AssertNoErrors()
    {
        Assert.True(Errors.Count == 0, string.Join("\n", Errors.Distinct().Take(5)));
    }
}

// Job 6: riding in traffic.
public class RaceTests : RaceTest
{
    [Fact]
    public void RaceFromTheMenuSpawnsTrafficThatDrivesWithoutErrors()
    {
        StartRace(Global.PlayModeType.one_line);
        Assert.Equal("Hawaii_Final", SceneManager.GetActiveScene().name);
        StepUntil(() => GameObject.FindGameObjectsWithTag("TrafficCar").Length >= 3, 300);
        var car = GameObject.FindWithTag("TrafficCar").GetComponent<TrafficCar>();
        float x = car.transform.position.x;
        Step(10);
        Assert.True(car.transform.position.x > x + 1f, "traffic car doesn't drive");
        Assert.True(Bike.currentSpeed > 60f && Game.score > 0f);
        AssertNoErrors();
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void ThrottleRaisesSpeedAndLeftArrowChangesLane()
    {
        StartRace(Global.PlayModeType.one_line, acceleration: 1, steering: 1);
        float idle = Bike.currentSpeed;
        UI.throttleButton.OnTouchDown(Vector3.zero);
        Step(60);
        Assert.True(Bike.currentSpeed > idle + 30f, "throttle: " + idle + " -> " + Bike.currentSpeed);
        float fast = Bike.currentSpeed;
        UI.throttleButton.OnTouchUp();
        UI.brakeButton.OnTouchDown(Vector3.zero);
        Step(15);
        Assert.True(Bike.currentSpeed < fast - 10f, "brake: " + fast + " -> " + Bike.currentSpeed);
        UI.brakeButton.OnTouchUp();
        UI.throttleButton.OnTouchDown(Vector3.zero);
        float z = Bike.transform.position.z;
        var left = UI.leftArrow.GetComponent<TurnButton>();
        left.OnTouchDown(Vector3.zero);
        Step(45);
        left.OnTouchUp();
        Step(15);
        Assert.True(Bike.transform.position.z > z + 2f, "left arrow: z " + z + " -> " + Bike.transform.position.z);
        Assert.False(Game.gameOver);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void TiltingTheDeviceSteersTheBike()
    {
        StartRace(Global.PlayModeType.one_line);
        StepUntilSpeed(60f);
        float z = Bike.transform.position.z;
        try
        {
            Input.acceleration = new Vector3(-0.3f, 0f, 0f);
            StepUntil(() => { ClearTraffic(); return Bike.transform.position.z > z + 2f; }, 60);
            Assert.True(Bike.turnValue < -0.5f);
        }
        finally { Input.acceleration = Vector3.zero; }
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void PauseStopsTheRaceUntilResumed()
    {
        StartRace(Global.PlayModeType.time_challenge);
        Touch(ButtonOf(UI, "Pause"));
        Step(1);
        Assert.True(UI.pauseWindow.activeSelf && Game.isPaused);
        Assert.Equal(0f, Time.timeScale);
        float x = Bike.transform.position.x, time = Game.gameTime;
        Step(30);
        Assert.Equal(x, Bike.transform.position.x);
        Assert.Equal(time, Game.gameTime);
        Touch(ButtonOf(UI.pauseWindow.transform, "Resume"));
        Step(10);
        Assert.False(UI.pauseWindow.activeSelf || Game.isPaused);
        Assert.True(Bike.transform.position.x > x && Game.gameTime < time);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void PassingCarsCloseAtSpeedScoresNearMissesWithCombo()
    {
        StartRace(Global.PlayModeType.one_line);
        StepUntilSpeed(110f);
        ClearTraffic();
        float z = Bike.transform.position.z;
        PlaceCar(1f, z + 1.8f);
        StepUntil(() => Bike.overTaked == 1, 60);
        Assert.Contains("+150", FloatingTexts());
        PlaceCar(1f, z - 1.8f);
        StepUntil(() => Bike.overTaked == 2, 60);
        Assert.Contains("+300", FloatingTexts());
        Assert.Equal("x2", UI.comboText.text);
        Assert.True(UI.comboText.gameObject.activeSelf);
        // a car two lanes away is no near miss
        PlaceCar(1f, z + 6f);
        Step(30);
        Assert.Equal(2, Bike.overTaked);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void CrashIntoTrafficAtSpeedCostsALifeAndTheBikeRestarts()
    {
        StartRace(Global.PlayModeType.one_line, lives: 3);
        Assert.True(UI.heartBits.transform.parent.gameObject.activeSelf);
        StepUntilSpeed(90f);
        ClearTraffic();
        PlaceCar(2f, Bike.transform.position.z);
        StepUntil(() => PlayerCarControl.LifeAmount == 2, 30);
        Assert.False(Bike.isMoving);
        Assert.Equal(1, Game.crashes);
        Assert.Equal(2, Enumerable.Range(0, UI.heartBits.transform.childCount).Count(i => UI.heartBits.transform.GetChild(i).gameObject.activeSelf));
        StepUntil(() => Bike.isMoving, 120);
        Assert.False(Game.gameOver);
        AssertNoErrors();
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void SlowBumpCostsNoLifeAndRidingIntoTheCurbDoes()
    {
        StartRace(Global.PlayModeType.one_line, acceleration: 1, lives: 2);
        Assert.True(Bike.currentSpeed < 60f);
        ClearTraffic();
        PlaceCar(1.5f, Bike.transform.position.z);
        StepUntil(() => !Bike.isMoving, 30);
        Assert.Equal(2, PlayerCarControl.LifeAmount);
        Assert.Equal(0, Game.crashes);
        StepUntil(() => Bike.isMoving, 120);
        // steering into the curb: a barrier crash takes a life
        Bike.transform.position = new Vector3(Bike.transform.position.x, 0f, Game.tracks[0].leftLine.position.z + 1f);
        StepUntil(() => Game.crashes == 1, 10);
        Assert.Equal(1, PlayerCarControl.LifeAmount);
        Assert.False(Game.gameOver);
        Assert.Empty(Exceptions);
    }
}
