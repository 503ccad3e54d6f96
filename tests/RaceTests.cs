/*
 * Drives whole races through the GameTest helpers and checks the live state of the bike, the game
 * and the traffic. StartRace loads a race in a given play mode, with optional settings for
 * acceleration, steering, lives and near-miss bonus. Step and StepUntil advance frames. Most tests
 * call ClearTraffic and then PlaceCar, so only the cars a test places can meet the bike. Each test
 * samples a value before stepping and compares it afterwards. Every test ends by requiring that
 * Exceptions is empty.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Job 6: riding in traffic.
public class RaceTests : GameTest
{
    [Fact]
    public void RaceFromTheMenuSpawnsTrafficThatDrivesWithoutErrors()
    {
        StartRace(Global.PlayModeType.one_line);
        Assert.Equal("Hawaii_Final", SceneManager.GetActiveScene().name);
        // Waits for at least three traffic cars, with 300 as the bound on the wait.
        StepUntil(() => GameObject.FindGameObjectsWithTag("TrafficCar").Length >= 3, 300);
        var car = GameObject.FindWithTag("TrafficCar").GetComponent<TrafficCar>();
        // Traffic and the bike both travel along +x. A car that moved more than 1 unit in 10
        // frames is driving, not parked.
        float x = car.transform.position.x;
        Step(10);
        Assert.True(car.transform.position.x > x + 1f, "traffic car doesn't drive");
        // The bike must be past 60 and some score must have accrued, which shows the race itself
        // is running.
        Assert.True(Bike.currentSpeed > 60f && Game.score > 0f);
        AssertNoErrors();
        Assert.Empty(Exceptions);
    }

    // A saved bike past the bike list (the list got shorter): the race starts on the last bike.
    [Fact]
    public void SavedBikePastTheBikeListRacesTheLastBike()
    {
        // A first boot is needed only to read how many bikes exist. CloseGame then lets the saved
        // choice be written before the next boot.
        Boot();
        int bikes = CarsData.carsInfo.Length;
        CloseGame();
        // Valid indices run from 0 to Length-1, so Length is one past the end. With 5 bikes the
        // saved value is 5 and the expected carID is 4.
        PlayerPrefs.SetInt("car", bikes);
        StartRace(Global.PlayModeType.one_line);
        Assert.Equal(bikes - 1, PlayerCarControl.carID);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void ThrottleRaisesSpeedAndLeftArrowChangesLane()
    {
        // The throttle, brake and arrow buttons pressed below are the controls this test relies on
        // under these options.
        StartRace(Global.PlayModeType.one_line, acceleration: 1, steering: 1);
        float idle = Bike.currentSpeed;
        // The throttle is held for 60 frames and must add more than 30 to the idle speed.
        UI.throttleButton.OnTouchDown(Vector3.zero);
        Step(60);
        Assert.True(Bike.currentSpeed > idle + 30f, "throttle: " + idle + " -> " + Bike.currentSpeed);
        float fast = Bike.currentSpeed;
        // The throttle is released before the brake goes down, so the drop of more than 10 within
        // 15 frames comes from braking alone.
        UI.throttleButton.OnTouchUp();
        UI.brakeButton.OnTouchDown(Vector3.zero);
        Step(15);
        Assert.True(Bike.currentSpeed < fast - 10f, "brake: " + fast + " -> " + Bike.currentSpeed);
        UI.brakeButton.OnTouchUp();
        // The throttle is held again so the bike keeps moving while the steering test runs.
        UI.throttleButton.OnTouchDown(Vector3.zero);
        float z = Bike.transform.position.z;
        var left = UI.leftArrow.GetComponent<TurnButton>();
        // The arrow is held for 45 frames, then 15 more frames let the bike settle. A lane to the
        // left shows as z rising by more than 2.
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
        // Steering is tested at speed, not from a standstill.
        StepUntilSpeed(60f);
        float z = Bike.transform.position.z;
        try
        {
            // Input.acceleration is static, shared state. The finally block resets it so later
            // tests do not inherit the tilt.
            Input.acceleration = new Vector3(-0.3f, 0f, 0f);
            // Traffic is cleared every frame so no collision can interrupt the drift across lanes.
            StepUntil(() => { ClearTraffic(); return Bike.transform.position.z > z + 2f; }, 60);
            // A negative x tilt must turn into a turnValue below -0.5.
            Assert.True(Bike.turnValue < -0.5f);
        }
        finally { Input.acceleration = Vector3.zero; }
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void PauseStopsTheRaceUntilResumed()
    {
        // This mode counts gameTime down, which is why it must be lower after resuming.
        StartRace(Global.PlayModeType.time_challenge);
        Tap(UI.gameObject, "PauseButton");
        Assert.True(UI.pauseWindow.activeSelf && Game.isPaused);
        // Pausing sets the time scale to 0, so the 30 frames below must leave position and clock
        // exactly unchanged.
        Assert.Equal(0f, Time.timeScale);
        float x = Bike.transform.position.x, time = Game.gameTime;
        Step(30);
        Assert.Equal(x, Bike.transform.position.x);
        Assert.Equal(time, Game.gameTime);
        Tap(UI.pauseWindow, "ResumeButton");
        Step(10);
        Assert.False(UI.pauseWindow.activeSelf || Game.isPaused);
        // After the resume, both the bike and the clock must have moved on from the values frozen
        // during the pause.
        Assert.True(Bike.transform.position.x > x && Game.gameTime < time);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void PassingCarsCloseAtSpeedScoresNearMissesWithCombo()
    {
        StartRace(Global.PlayModeType.one_line);
        // Near misses are only scored at speed, so the bike first reaches 110.
        StepUntilSpeed(110f);
        ClearTraffic();
        float z = Bike.transform.position.z;
        // The car is placed 1.8 off the bike's z, close enough to count as a near miss. The first
        // one pays the base 150.
        PlaceCar(1f, z + 1.8f);
        StepUntil(() => Bike.overTaked == 1, 60);
        Assert.Contains("+150", FloatingTexts());
        PlaceCar(1f, z - 1.8f);
        StepUntil(() => Bike.overTaked == 2, 60);
        // The second miss pays 150 × 2 = 300 and shows the combo as x2.
        Assert.Contains("+300", FloatingTexts());
        Assert.Equal("x2", UI.comboText.text);
        Assert.True(UI.comboText.gameObject.activeSelf);
        // a car two lanes away is no near miss
        PlaceCar(1f, z + 6f);
        // The car at 6 off in z is passed during these 30 frames without adding a near miss.
        Step(30);
        Assert.Equal(2, Bike.overTaked);
        // 3.5 s on, within the 5 s combo window, the next near miss still counts the combo
        for (int i = 0; i < 75; i++) { ClearTraffic(); Step(); }
        PlaceCar(1f, z + 1.8f);
        StepUntil(() => Bike.overTaked == 3, 60);
        // A third miss in the combo pays 150 × 3 = 450.
        Assert.Contains("+450", FloatingTexts());
        Assert.Empty(Exceptions);
    }

    // With every lane ahead blocked no car spawns; once the lanes clear, traffic comes again.
    [Fact]
    public void TrafficComesAgainAfterTheLanesAheadWereBlocked()
    {
        StartRace(Global.PlayModeType.one_line);
        StepUntilSpeed(90f);
        ClearTraffic();
        // Walls are placed every 20 units from x 100 to 2980. Each is 100 deep in z, so it spans
        // all the lanes. Each is parented to one object so they can be moved and destroyed
        // together.
        var block = new GameObject("RoadBlock");
        for (int x = 100; x < 3000; x += 20)
        {
            var wall = new GameObject("Wall").AddComponent<BoxCollider>();
            wall.size = new Vector3(0.2f, 10f, 100f);
            // The walls share the bike's layer, which the test depends on for them to count as
            // blocking the lanes.
            wall.gameObject.layer = Bike.gameObject.layer;
            wall.transform.SetParent(block.transform);
            wall.transform.localPosition = new Vector3(x, 0f, 0f);
        }
        for (int i = 0; i < 450; i++)
        {
            // The block is re-centred on the bike every frame, so the walls stay ahead of it for
            // all 450 frames.
            block.transform.position = Bike.transform.position;
            Step();
        }
        Assert.Empty(GameObject.FindGameObjectsWithTag("TrafficCar"));
        // Destroying the parent removes every wall. Traffic must then appear again within 150
        // frames.
        UnityEngine.Object.Destroy(block);
        StepUntil(() => GameObject.FindGameObjectsWithTag("TrafficCar").Length > 0, 150);
        Assert.Empty(Exceptions);
    }

    // An oncoming car behind a slower one moves over to the next oncoming lane and counts that lane as its own.
    [Fact]
    public void OncomingCarOvertakingIntoTheNextLaneTakesThatLane()
    {
        // Two-lane mode provides tracks[0] and tracks[1] as the oncoming lanes used below.
        StartRace(Global.PlayModeType.two_line, acceleration: 1);
        ClearTraffic();
        var slow = PlaceCar(120f, Game.tracks[0].GetCenter());
        var fast = PlaceCar(140f, Game.tracks[0].GetCenter());
        slow.maxSpeed = slow.currentSpeed = 30f;
        // Both cars are set to drive backward on track 0. The slow one is capped at 30 by both its
        // current and its maximum speed, so the fast one comes up behind it.
        foreach (var car in new[] { slow, fast }) { car.backward = true; car.trackIndex = 0; }
        StepUntil(() => fast.trackIndex != 0, 90);
        Assert.Equal(1, fast.trackIndex);
        // GetRight is the lower bound and GetLeft the upper bound, so the car must sit within
        // track 1's z span.
        Assert.InRange(fast.transform.position.z, Game.tracks[1].GetRight(), Game.tracks[1].GetLeft());
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void CrashIntoTrafficAtSpeedCostsALifeAndTheBikeRestarts()
    {
        StartRace(Global.PlayModeType.one_line, lives: 3);
        // With lives set, the heart display's parent must be shown.
        Assert.True(UI.heartBits.transform.parent.gameObject.activeSelf);
        StepUntilSpeed(90f);
        ClearTraffic();
        // The car is placed on the bike's own z, squarely in its path, at a speed of 90 or more.
        PlaceCar(2f, Bike.transform.position.z);
        StepUntil(() => PlayerCarControl.LifeAmount == 2, 30);
        Assert.False(Bike.isMoving);
        Assert.Equal(1, Game.crashes);
        // The active heart children are counted. One of the three must now be hidden.
        Assert.Equal(2, Enumerable.Range(0, UI.heartBits.transform.childCount).Count(i => UI.heartBits.transform.GetChild(i).gameObject.activeSelf));
        // After the crash the bike starts again by itself within 120 frames, and the race is not
        // over.
        StepUntil(() => Bike.isMoving, 120);
        Assert.False(Game.gameOver);
        AssertNoErrors();
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void SlowBumpCostsNoLifeAndRidingIntoTheCurbDoes()
    {
        StartRace(Global.PlayModeType.one_line, acceleration: 1, lives: 2);
        // The bike starts under 60 here, so the bump below happens at low speed.
        Assert.True(Bike.currentSpeed < 60f);
        ClearTraffic();
        PlaceCar(1.5f, Bike.transform.position.z);
        // Even the slow bump stops the bike, but it must cost no life and count no crash.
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
