/*
 * Runs one race: Start builds the player's vehicle from saved choices and data tables and sets up
 * a scripted launch on a carrier object; Update plays that launch, then each frame adds score for
 * speed, speeding and wrong-way driving, counts down the time limit and turns x-position into
 * distance. When the launch curve reaches 20, the player is detached and either the tutorial
 * starts or SetStartPosition and StartGame run. StartGame prepares mode-specific opponent lines
 * and time gates and starts the self-rescheduling traffic spawner. FinishGame and TimeOut end the
 * run, and the static instance is set in Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;


public class GameController : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so the most recently woken controller wins; Update, FinishGame and
    /// StartGame read some of their own state back through it rather than through this.
    /// </summary>
    public static GameController instance = null;

    public MissionController missionController;
    public TimeGateController timeGateController;

    /// <summary>
    /// A lane bounded by two marker transforms. Only their world z is read, so lanes lie side by
    /// side along z while travel runs along x. The backward flag makes spawn checks cast rays
    /// toward -x and marks spawned cars as oncoming.
    /// </summary>
    [System.Serializable]
    public class Track
    {
        public bool backward;
        public Transform leftLine;
        public Transform rightLine;

        public float GetLeft()
        {
            return leftLine.position.z;
        }
        public float GetRight()
        {
            return rightLine.position.z;
        }
        public float GetCenter()
        {
            // Midpoint of the two markers, e.g. left 4 and right 0 give 2. GetPlayerTrack treats z
            // as inside a lane when right <= z <= left, so the left marker is expected to hold the
            // larger z.
            return (leftLine.position.z + rightLine.position.z) / 2;
        }
    }

    public class SpawiningCar
    {
        public int spawnModNum;
        public float spawnChanceMod;
    }


    /// <summary>
    /// Indexed 0..Length-1 by the spawner; in two-way modes Start flips tracks[0] and tracks[1] to
    /// backward, so those modes need at least two lanes.
    /// </summary>
    public Track[] tracks;
    /// <summary>
    /// Cap compared with carCount before each spawn; Update overwrites it every driving frame from
    /// speed bands, except in two_line mode where the inspector value stays.
    /// </summary>
    public int trafficCarLimit;

    public CarCamera carCamera;
    public PlayerCarControl playerObj;

    /// <summary>
    /// Prefabs indexed by the id GetCarIDToSpawn returns from the weighted roll.
    /// </summary>
    public GameObject[] trafficCars;
    public GameObject policeCar;

    /// <summary>
    /// Carrier object the player is parented to during the launch; Update moves it along x and
    /// disables it when the launch ends.
    /// </summary>
    public GameObject startCar;
    /// <summary>
    /// Sampled at startTime / 2 and scaled by 20; the launch ends only once the result reaches 20,
    /// so the curve has to reach 1.
    /// </summary>
    public AnimationCurve startCurve;

    [System.NonSerialized]
    public float gameTime = 90;
    [System.NonSerialized]
    public bool changeTrack, gameOver, carResetting;
    [System.NonSerialized]
    public float distanceTravelled, prevDistanceTravelled;
    [System.NonSerialized]
    public float over100TimeCurr, over100Time;
    [System.NonSerialized]
    public float oppositeDirectionTimeCurr, oppositeDirectionTime, wrongWayDistance;

    [System.NonSerialized]
    public float score;
    [System.NonSerialized]
    public int crashes;

    public bool isPaused;
    /// <summary>
    /// Arms the speeding branch: it is set on the first frame above 100, and time and score begin
    /// accruing on the next frame.
    /// </summary>
    bool over100;

    bool oppositeDirection;
    bool oppositeDirectionAvailable;
    /// <summary>
    /// Wrong-way driving counts while the player's z is above this value.
    /// </summary>
    float oppositeDirectionZ;

    /// <summary>
    /// Live traffic count, raised for each spawn and lowered through CarDestroyed.
    /// </summary>
    int carCount;

    /// <summary>
    /// Player x at the last SetStartPosition call, the origin for distance.
    /// </summary>
    float startPlayerCarPosition;

    public float StartPlayerCarPosition
    {
        get
        {
            return startPlayerCarPosition;
        }
    }

    /// <summary>
    /// Lane of the most recent spawn, -1 before any. The spawner avoids placing two cars in a row
    /// in the same lane.
    /// </summary>
    int lastTrackIndex = -1;

    /// <summary>
    /// Flipped to true by StartGame. Because StartGame checks it first, the story stage hook runs
    /// only on the first call.
    /// </summary>
    public bool GameStarted = false;
    public bool gameReady = true;
    [System.NonSerialized]
    public bool starting = true;

    /// <summary>
    /// Scoring constants with defaults; GetValuesFromTSV replaces them from the data table outside
    /// daily races.
    /// </summary>
    int SpeedScoreFactor = 30;
    int SpeedScoreDivisor = 100;
    int SpeedScorePower = 3;
    int SpeedingDivisor = 10;
    int SpeedingPower = 2;
    int WrongWayPower = 2;
    int WrongWayDivisor = 30;

    #region Pool Variables
    public Queue<GameObject> timeGatesPool = new Queue<GameObject>();
    public Queue<GameObject> timeGatesPoolInUse = new Queue<GameObject>();
    #endregion

    public static float timeToCar = 3.5f;
    bool _BlockTurning;

    float[] CarsToSpawn;

    public bool blockTurning
    {
        get { return _BlockTurning; }
        set { _BlockTurning = value; }
    }

    float startVelocity;
    public MeshRenderer SkyRenderer;

    float startTime;

    /// <summary>
    /// ForceWin sets gameTime to 10 and ForceLose sets it to 0 before FinishGame, so for non-daily
    /// runs the outcome is read through this.
    /// </summary>
    public bool StageWon
    {
        get
        {
            return gameTime > 0;
        }
    }

    /// <summary>
    /// Checked for null first so teardown without a live SoundManager does not throw.
    /// </summary>
    private void OnDestroy()
    {
        if (SoundManager.instance != null)
        {
            SoundManager.instance.StopGamePlayMusic();
        }
    }

    /// <summary>
    /// Awake runs before any Start, so other components can reach instance from their own Start.
    /// </summary>
    void Awake()
    {
        Global.noAds = true;

        instance = this;
    }

    /// <summary>
    /// Banks the current distance and moves the origin to the current x, so distance carries on
    /// rather than resetting. For example, at distance 500 the call sets prev to 500, and another
    /// 133 units of x later Update reports 600.
    /// </summary>
    public void SetStartPosition()
    {
        prevDistanceTravelled = distanceTravelled;
        startPlayerCarPosition = playerObj.transform.position.x;
    }

    /// <summary>
    /// Called from Update when the launch ends without a tutorial. Order matters: the opponent line
    /// needs startPlayerCarPosition from SetStartPosition, and GameStarted flips only after the
    /// story stage hook has had its chance.
    /// </summary>
    public void StartGame()
    {
        AdManager.Instance.gameCounter++;

        Multiplayer.tutorialOn = false;

        // The lookup by clone name keeps a second opponent line from being made when StartGame
        // runs again.
        if (Global.isStoryMode && KIllSwitch.multiplayerAvailable() &&
            Multiplayer.Instance != null && Multiplayer.online != null &&
            Global.playModeType != Global.PlayModeType.daily_race &&
            Multiplayer.online.isMultiplayerReady() && GameObject.Find("MultiplayerLine(Clone)") == null)
        {
            var g = Object.Instantiate(Resources.Load<GameObject>("MultiplayerLine"));
            g.transform.position = playerObj.transform.position;
            // Scaled by 1.33, the factor Update divides x offsets by, to turn a stage distance
            // into world units.
            float maxDistance = Mathf.RoundToInt(startPlayerCarPosition + InGameTSVManager.instance.StageFinishDistance(StageController.s_currentStageID)) * 1.33f;
            StageDistanceMultiplayerLine.Instance.SetMaxDistance(maxDistance);
        }
        else if (KIllSwitch.dailyUpdate && Global.playModeType == Global.PlayModeType.daily_race &&
            DailyQuestsManager.GetDailyQuestMissionInfo().dailyQuestRaceInfo.idAi > 0)
        {
            var g = Object.Instantiate(Resources.Load<GameObject>("MultiplayerLine"));
            g.transform.position = playerObj.transform.position;
            // For example, a start x of 10 and a finish distance of 1000 give round(1010 × 1.33) =
            // 1343.
            float maxDistance = Mathf.RoundToInt((startPlayerCarPosition + DailyQuestsManager.GetDailyQuestMissionInfo().dailyQuestRaceInfo.finishDistance) * 1.33f);
            StageDistanceMultiplayerLine.Instance.SetMaxDistance(maxDistance);
        }
        else
        {
            // With no opponent, the search stops and online is cleared, so later checks on
            // Multiplayer.online skip all opponent code.
            Multiplayer.StopSearchPlayer();
            Multiplayer.online = null;
        }

        if (KIllSwitch.dailyUpdate && Global.playModeType == Global.PlayModeType.daily_race)
        {
            // The quest's starting time replaces the default 90 seconds; the midpoints and time
            // gates use the same finish distance and gate list.
            gameTime = DailyQuestsManager.GetDailyQuestMissionInfo().dailyQuestRaceInfo.stageStartingTime;

            float finishDistance = DailyQuestsManager.GetDailyQuestMissionInfo().dailyQuestRaceInfo.finishDistance;
            float[] timeGatesDistances = DailyQuestsManager.GetDailyQuestMissionInfo().dailyQuestRaceInfo.timeGatesDistances;
            float[] timeGateBonuses = DailyQuestsManager.GetDailyQuestMissionInfo().dailyQuestRaceInfo.timeGateBonuses;

            GameInterface.instance.statisticsMultiplayer.local.SetMidPoints(finishDistance, timeGatesDistances);
            GameInterface.instance.statisticsMultiplayer.SetMidPoints(finishDistance, timeGatesDistances);
            GameInterface.instance.statisticsMultiplayer.local.Show(finishDistance);

            timeGateController.Init(finishDistance, timeGatesDistances, timeGateBonuses);
        }

        Multiplayer.pause = false;

        Logger.Instance.StartRace();


        // Any exception while starting the simulated opponent is caught and dropped, so the race
        // still begins.
        try
        {
            if (Global.isStoryMode && Multiplayer.Instance != null && Multiplayer.online != null &&
                StageController.s_DistanceMultiplayerController != null &&
                Multiplayer.online.isMultiplayerReady() &&
                Global.playModeType != Global.PlayModeType.daily_race)
            {
                StageController.s_DistanceMultiplayerController.SimulateRace(Multiplayer.online);
            }
            else
            if (KIllSwitch.dailyUpdate && Global.playModeType == Global.PlayModeType.daily_race)
            {
                if (DailyQuestsManager.GetDailyQuestMissionInfo().dailyQuestRaceInfo.idAi > 0)
                {
                    StageController.s_DistanceMultiplayerController.SimulateRace(Multiplayer.online);
                    GameInterface.instance.statisticsMultiplayer.ShowMultiplayer();
                }
            }
        }
        catch
        {
        }


        // The timer is shown in exactly the modes where Update counts gameTime down.
        GameInterface.instance.timeText.gameObject.SetActive(Global.isStoryMode || Global.playModeType == Global.PlayModeType.time_challenge || Global.playModeType == Global.PlayModeType.daily_race);

        if (Global.isStoryMode && !instance.GameStarted)
        {
            StageController.Current.OnStartGame();
        }
        // Starts the spawn loop, which keeps itself going through Invoke.
        GenerateTrafficCars();
        GameStarted = true;
        gameReady = true;

        CurveWorldManager.Instance.StartCurving();

        SoundManager.instance.PlayHornSound();
    }


    /// <summary>
    /// LoadCarIndex must come first: it replaces playerObj with a fresh instance and, in daily
    /// races, fills dailyQuestMissionInfo, which the camera setup and two-way check below rely on.
    /// </summary>
    private void Start()
    {
        Global.SetLastActivity();
        SoundManager.instance.PlayGamePlayMusic();
        EngineSoundController.instance.SetVolume(PlayerPrefs.GetFloat("soundValue", 0.5f));

        LoadCarIndex();

        if(Global.playModeType == Global.PlayModeType.daily_race && KIllSwitch.dailyUpdate)
        {
            missionController.Init(DailyQuestsManager.GetMissionBases());
        }

        if (carCamera == null)
            carCamera = Camera.main.GetComponent<CarCamera>();

        // Every run starts at x 10; the launch then carries the car forward from there.
        playerObj.transform.position = new Vector3(10f, 0, 0);
        carCamera.targetTrans = playerObj.transform;
        carCamera.SetStartValues();

        // Two-way modes turn the first two lanes into oncoming traffic and enable wrong-way
        // tracking in Update.
        if (Global.playModeType == Global.PlayModeType.two_line ||
            Global.playModeType == Global.PlayModeType.free_mode
            )
        {
            tracks[0].backward = true;
            tracks[1].backward = true;
            oppositeDirectionAvailable = true;
        }

        if (KIllSwitch.dailyUpdate && Global.playModeType == Global.PlayModeType.daily_race && dailyQuestMissionInfo.dailyQuestRaceInfo.twoWay)
        {
            tracks[0].backward = true;
            tracks[1].backward = true;
            oppositeDirectionAvailable = true;
        }

        // The carrier sits 1.1 ahead in x. After parenting, localPosition overrides the kept world
        // position and sets the player's offset relative to the carrier.
        startCar.transform.position = new Vector3(playerObj.transform.position.x + 1.1f, playerObj.transform.position.y, playerObj.transform.position.z);
        playerObj.transform.SetParent(startCar.transform);

        carCamera.StartCamera();
        playerObj.transform.localPosition = new Vector3(0, 0, -1.1f);

        // Keeps Update out of the driving branch until the launch detaches the player.
        playerObj.isMoving = false;

        SoundManager.instance.PlayWheelSpinSound();

        GetValuesFromTSV();
    }

    /// <summary>
    /// Gear and brake templates are copied with Duplicate, so the per-race values written below
    /// land on the copies. The gear count comes from the table, so the car data must hold at least
    /// that many gears. Gear speed limits are scaled by the speed modifier for the saved speed
    /// upgrade level.
    /// </summary>
    private void LoadPlayerObjStats(int carIndex)
    {
        CarInfo carInfo = CarInfo.Load(CarsData.instance.cars[carIndex]);

        playerObj.gears = new PlayerCarControl.Gear[InGameTSVManager.instance.GetGearsCount(carIndex)];
        for (int i = 0; i < playerObj.gears.Length; i++)
        {
            playerObj.gears[i] = CarsData.instance.cars[carIndex].gears[i].Duplicate();
        }

        playerObj.brakeController = CarsData.instance.cars[carIndex].brakeController.Duplicate();
        playerObj.brakeController.minVel = InGameTSVManager.instance.GetBrakeVelocityMin(carIndex);
        playerObj.brakeController.maxVel = InGameTSVManager.instance.GetBrakeVelocityMax(carIndex);
        playerObj.brakeController.timeToMax = InGameTSVManager.instance.GetBrakeTime(carIndex);

        for (int i = 0; i < playerObj.gears.Length; i++)
        {
            playerObj.gears[i].timeToMax = InGameTSVManager.instance.GetTimeToMax(carIndex, i);
            playerObj.gears[i].minVel = InGameTSVManager.instance.GetVelocityMin(carIndex, i) * InGameTSVManager.instance.GetCarSpeedMod(carIndex, carInfo.speed);
            playerObj.gears[i].maxVel = InGameTSVManager.instance.GetVelocityMax(carIndex, i) * InGameTSVManager.instance.GetCarSpeedMod(carIndex, carInfo.speed);
        }

        // The top gear's RPM ceiling grows with car index, e.g. car 2 gets 3200.
        playerObj.gears[playerObj.gears.Length - 1].maxRPM = 3000 + carIndex * 100;
        playerObj.turnSpeed = InGameTSVManager.instance.GetTurnSpeed(PlayerCarControl.carID, playerObj.steerUpgrade);
        playerObj.turnSpeed = InGameTSVManager.instance.GetTurnSpeed(carIndex);

        // Rotation and tilt limits are taken from car data as-is, with no table override.
        playerObj.rotTimeLR = CarsData.instance.cars[carIndex].rotTimeLR;
        playerObj.rotTimeF = CarsData.instance.cars[carIndex].rotTimeF;
        playerObj.rotTimeB = CarsData.instance.cars[carIndex].rotTimeB;
        playerObj.maxRotLR = CarsData.instance.cars[carIndex].maxRotLR;
        playerObj.maxCarRot = CarsData.instance.cars[carIndex].maxCarRot;
        playerObj.maxRotFB = CarsData.instance.cars[carIndex].maxRotFB;
    }

    /// <summary>
    /// Uses the saved colour index into both the paint and specular arrays, so both arrays must
    /// cover it. Reading Renderer.material gives each renderer its own material instance.
    /// </summary>
    private void LoadPlayerObjColorAndDecal(int carIndex)
    {
        CarInfo carInfo = CarInfo.Load(CarsData.instance.cars[carIndex]);

        foreach (Renderer r in playerObj.bodyRenderers)
        {
            r.material.SetColor("_Color", CarsData.instance.cars[carIndex].paintColors[carInfo.color]);
            r.material.SetColor("_SpecColor", CarsData.instance.cars[carIndex].specularColors[carInfo.color]);
        }

        playerObj.ChangeDecal(carInfo.decal, carInfo.decalColor);
    }

    /// <summary>
    /// Only y and z come from the table; x keeps the current world-bounds size. The cast requires
    /// carCollider to be a BoxCollider.
    /// </summary>
    private void LoadPlayerObjColliderSize(int carIndex)
    {
        Vector3 newSize = playerObj.carCollider.bounds.size;
        newSize.y = InGameTSVManager.instance.ColliderWidth(carIndex);
        newSize.z = InGameTSVManager.instance.ColliderHeight(carIndex);
        ((BoxCollider)playerObj.carCollider).size = newSize;
    }

    /// <summary>
    /// Builds a Resources path: "Player/" plus the car's name normally, plus the quest's carId in
    /// daily races, or plus "Police" when the daily update is off. It also caches
    /// dailyQuestMissionInfo, which Start, TimeOut and the debug helpers read later, and it
    /// replaces playerObj with the new instance.
    /// </summary>
    private void LoadPlayerBike(int carIndex)
    {
        string pathToResources = "Player/";

        if (Global.playModeType != Global.PlayModeType.daily_race)
        {
            pathToResources += CarsData.instance.cars[carIndex].name;
        }
        else
        {
            if (KIllSwitch.dailyUpdate)
            {
                dailyQuestMissionInfo = DailyQuestsManager.GetDailyQuestMissionInfo();
                pathToResources += dailyQuestMissionInfo.carId;
            }
            else
            {
                pathToResources += "Police";
            }
        }

        var bike = Instantiate(Resources.Load<GameObject>(pathToResources));
        this.playerObj = bike.GetComponent<PlayerCarControl>();
    }

    /// <summary>
    /// Clamps the saved index into range; for example, a stored 7 with five cars becomes 4.
    /// </summary>
    private void LoadCarIndex()
    {
        int carIndex = Mathf.Clamp(PlayerPrefs.GetInt("car", 0), 0, CarsData.carsInfo.Length - 1);

        LoadPlayerBike(carIndex);

        PlayerCarControl.carID = carIndex;

        // Daily races skip paint and collider changes and take stats from the quest's car index,
        // or from the last car when the daily update is off.
        if (Global.playModeType != Global.PlayModeType.daily_race)
        {
            LoadPlayerObjColorAndDecal(carIndex);
            LoadPlayerObjStats(carIndex);
            LoadPlayerObjColliderSize(carIndex);
        }
        else
        {
            if (KIllSwitch.dailyUpdate)
            {
                LoadPlayerObjStats(dailyQuestMissionInfo.carIndex);
            }
            else
            {
                int carIndex1 = CarsData.instance.cars.Length - 1;
                LoadPlayerObjStats(carIndex1);
            }
        }
    }

    /// <summary>
    /// Returns early in daily races, so the field defaults stay in force there.
    /// </summary>
    public void GetValuesFromTSV()
    {
        if(Global.playModeType == Global.PlayModeType.daily_race)
        {
            return;
        }

        SpeedScoreFactor = InGameTSVManager.instance.SpeedScoreFactor;
        SpeedScoreDivisor = InGameTSVManager.instance.SpeedScoreDivisor;
        SpeedScorePower = InGameTSVManager.instance.SpeedScorePower;
        SpeedingDivisor = InGameTSVManager.instance.SpeedingDivisor;
        SpeedingPower = InGameTSVManager.instance.SpeedingPower;
        WrongWayPower = InGameTSVManager.instance.WrongWayPower;
        WrongWayDivisor = InGameTSVManager.instance.WrongWayDivisor;
    }

    public void UpdateTurnSpeed()
    {
        playerObj.turnSpeed = InGameTSVManager.instance.GetTurnSpeed(PlayerCarControl.carID);
    }

    /// <summary>
    /// Frees a slot under trafficCarLimit for the spawner.
    /// </summary>
    public void CarDestroyed()
    {
        carCount--;
    }

    void ResetChangeTrack()
    {
        changeTrack = true;
    }

    public void AddScore(int points)
    {
        score += points;
    }



    public float raceTime;
    /// <summary>
    /// raceTime runs before the pause check below, so in asynchronous multiplayer the race clock
    /// keeps running even while paused.
    /// </summary>
    void Update()
    {
        if ((
            (!instance.isPaused && !Multiplayer.pause)
            || Multiplayer.multiplayerAsynchronous)
            && (!starting && !gameOver))
        {
            raceTime += Time.deltaTime;
        }

        if (!gameReady || (isPaused))
            return;

        // Launch: RPM climbs from 1000 to 6000 over the first 0.4 s, stays where it is until 1.5
        // s, then falls 5000 per 0.5 s, e.g. 3500 at 1.75 s. Speed is curve(t/2) × 20.
        if (starting)
        {
            raceTime = 0;
            startTime += Time.deltaTime;
            if (startTime < 0.4f)
            {
                EngineSoundController.instance.SetRPM(1000 + startTime / 0.4f * 5000);
            }
            if (startTime > 1.5f)
            {
                EngineSoundController.instance.SetRPM(6000 - (startTime - 1.5f) / 0.5f * 5000);
            }
            startVelocity = startCurve.Evaluate(startTime / 2) * 20;

            startCar.transform.position = new Vector3(startCar.transform.position.x + Global.GetUnitySpeed(startVelocity) * Time.deltaTime, startCar.transform.position.y, startCar.transform.position.z);

            playerObj.currentSpeed = (int)startVelocity;

            // Once launch speed reaches 20, the player is detached and takes over. The tutorial
            // path leaves StartGame to be called later.
            if (startVelocity >= 20)
            {
                starting = false;
                playerObj.transform.parent = null;
                playerObj.isMoving = true;
                startCar.SetActive(false);


                if (TutorialController.ShowTutorial())
                {
                    GameInterface.instance.tutorialController.gameObject.SetActive(true);
                    GameInterface.instance.tutorialController.StartTutorial();
                }
                else
                {
                    SetStartPosition();
                    StartGame();
                }
            }
        }
        else if (playerObj.isMoving)
        {
            // Speed bands map to table rows: above 200 uses row 0, down to 75 or below using row
            // 6; for example, 160 falls in the above-150 band and uses row 2.
            if (Global.playModeType != Global.PlayModeType.two_line)
            {
                if (playerObj.currentSpeed > 200)
                {
                    trafficCarLimit = InGameTSVManager.instance.GetCarToSpawnCount(0);
                }
                else if (playerObj.currentSpeed > 175)
                {
                    trafficCarLimit = InGameTSVManager.instance.GetCarToSpawnCount(1);
                }
                else if (playerObj.currentSpeed > 150)
                {
                    trafficCarLimit = InGameTSVManager.instance.GetCarToSpawnCount(2);
                }
                else if (playerObj.currentSpeed > 125)
                {
                    trafficCarLimit = InGameTSVManager.instance.GetCarToSpawnCount(3);
                }
                else if (playerObj.currentSpeed > 100)
                {
                    trafficCarLimit = InGameTSVManager.instance.GetCarToSpawnCount(4);
                }
                else if (playerObj.currentSpeed > 75)
                {
                    trafficCarLimit = InGameTSVManager.instance.GetCarToSpawnCount(5);
                }
                else
                {
                    trafficCarLimit = InGameTSVManager.instance.GetCarToSpawnCount(6);
                }
            }

            //скорость больше 60
            if (playerObj.currentSpeed > 60 && gameReady)
            {
                // Per-second score is (speed / divisor)^power × factor × modifier, scaled by the
                // frame time. With the defaults, speed 200 gives 2³ × 30 = 240 per second before
                // the modifier.
                var score = Mathf.Pow(playerObj.currentSpeed / SpeedScoreDivisor, SpeedScorePower) * SpeedScoreFactor * (OneWheelDrivingButton.IsOnOneWheel ? OneWheelDrivingButton.s_OneWheelSpeedingScoreMod : PlayerCarControl.SpeedingScore);
                score *= Time.deltaTime;
                this.score += score;
            }

            // Speeding adds (speed / 10)² per second on top of the base rate, e.g. 144 at speed
            // 120. One-wheel time goes to the button's own counter instead of over100Time.
            if (over100)
            {
                if (!isPaused)
                {
                    if (playerObj.currentSpeed > 100 && !isPaused)
                    {
                        over100TimeCurr += Time.deltaTime;
                        if (OneWheelDrivingButton.IsOnOneWheel)
                        {
                            OneWheelDrivingButton.s_SpeedingTime += Time.deltaTime;
                        }
                        else
                        {
                            over100Time += Time.deltaTime;
                        }

                        var speedScore = Mathf.Pow(playerObj.currentSpeed / SpeedingDivisor, SpeedingPower) * (OneWheelDrivingButton.IsOnOneWheel ? OneWheelDrivingButton.s_OneWheelSpeedingScoreMod : PlayerCarControl.SpeedingScore);
                        speedScore *= Time.deltaTime;

                        score += speedScore;
                    }
                    else
                    {
                        // Dropping to 100 or below ends the streak; going above 100 again re-arms
                        // it on the next frame.
                        over100TimeCurr = 0;
                        over100 = false;
                    }
                }
            }
            else
            {
                if (playerObj.currentSpeed > 100)
                    over100 = true;
            }

            if (oppositeDirectionAvailable && !isPaused)
            {
                if (oppositeDirection)
                {
                    // Both the z condition and a speed above 60 must hold. Distance grows by speed
                    // × 1.33 per second, and score by speed² / 30 per second with the defaults,
                    // e.g. 270 at speed 90, times the modifier.
                    if (playerObj.transform.position.z > oppositeDirectionZ && playerObj.currentSpeed > 60)
                    {
                        oppositeDirectionTimeCurr += Time.deltaTime;
                        if (OneWheelDrivingButton.IsOnOneWheel)
                        {
                            OneWheelDrivingButton.s_WrongWayTime += Time.deltaTime;
                        }
                        else
                        {
                            oppositeDirectionTime += Time.deltaTime;
                            wrongWayDistance += Time.deltaTime * playerObj.currentSpeed * 1.33f;
                        }

                        var score = Mathf.Pow(playerObj.currentSpeed, WrongWayPower) / WrongWayDivisor * (OneWheelDrivingButton.IsOnOneWheel ? OneWheelDrivingButton.s_OneWheelWrongWayScoreMod : PlayerCarControl.WrongWayScore);
                        score *= Time.deltaTime;

                        this.score += score;
                    }
                    else
                    {
                        // Leaving the wrong side or slowing down ends the streak; crossing back
                        // above the z threshold starts it again.
                        oppositeDirectionTimeCurr = 0;
                        oppositeDirection = false;
                    }
                }
                else
                {
                    if (playerObj.transform.position.z > oppositeDirectionZ)
                    {
                        oppositeDirection = true;
                    }
                }
            }

            if (Global.isStoryMode ||
                Global.playModeType == Global.PlayModeType.time_challenge ||
                Global.playModeType == Global.PlayModeType.daily_race)
            {
                if (!isPaused)
                {
                    gameTime -= Time.deltaTime;
                    // The gameOver check keeps the end from firing again on later frames. Daily
                    // races with the update on go through TimeOut, which can offer a continue.
                    if (gameTime < 0 && !gameOver)
                    {
                        if (Global.playModeType == Global.PlayModeType.daily_race && KIllSwitch.dailyUpdate)
                            TimeOut();
                        else
                            FinishGame();
                    }
                }
            }

            if (!gameOver && !instance.gameOver)
            {
                if (gameReady)
                {
                    // Distance is banked distance plus the x offset divided by 1.33, rounded. For
                    // example, x 143 from an origin of 10 gives 100.
                    distanceTravelled = prevDistanceTravelled + Mathf.RoundToInt((playerObj.transform.position.x - startPlayerCarPosition) / 1.33f);


                    if (KIllSwitch.dailyUpdate && Global.playModeType == Global.PlayModeType.daily_race)
                    {
                        GameInterface.instance.statisticsMultiplayer.local.SetProgressDistance(distanceTravelled);
                        timeGateController.OnDistanceTravelled(distanceTravelled);
                    }

                    if (Global.isStoryMode)
                    {
                        StageController.Current.OnDistanceTravelled(distanceTravelled);
                    }

                    if (OneWheelDrivingButton.IsOnOneWheel)
                    {
                        missionController.OnDistanceTravelled_ONE_WHEEL();
                    }

                    missionController.OnDistanceTravelled_WRONG_WAY();
                }
            }
            else
            {
                // After the end in other modes, the blend overlay shows when time ran out and a
                // revive is possible; otherwise the broken-glass overlay shows. Either one is
                // reactivated every frame.
                if (Global.playModeType != Global.PlayModeType.time_challenge && Global.playModeType != Global.PlayModeType.daily_race)
                {
                    if (instance.gameTime <= 0 && ReviveWindow.CanRevive)
                    {
                        GameInterface.instance.blend.SetActive(true);
                    }
                    else
                    {
                        GameInterface.instance.brokenGlass.SetActive(true);
                    }
                }
            }
        }
    }



    /// <summary>
    /// Sets gameOver first so Update stops distance and countdown. Daily races pass the summary a
    /// flag that is true when the finish was not reached; other modes open the revive window by
    /// name on the next Invoke.
    /// </summary>
    public void FinishGame()
    {
        gameOver = true;
        EngineSoundController.instance.StopEngine();
        SoundManager.instance.StopHornSound();

        instance.carCamera.speed = playerObj.currentSpeed;

        if (Global.playModeType == Global.PlayModeType.daily_race && KIllSwitch.dailyUpdate)
        {
            (GameInterface.instance.hornButton as OneWheelDrivingButton).Deactivate();
            var stats = new DailyRaceStats();
            stats.nearHits = playerObj.overTaked;
            stats.oneWheelDriving = OneWheelDrivingButton.s_DistanceTravelled;
            stats.wrongWay = (int)wrongWayDistance;
            stats.overallDistance = (int)distanceTravelled;

            
            GameInterface.instance.dailyQuestSummaryController.Show(stats, distanceTravelled < timeGateController._FinishDistance);
            GameInterface.instance.DisableInterface();
        }
        else
        {
            GameInterface.instance.Invoke("OpenReviveWindow", 0.0f);
        }

        (GameInterface.instance.hornButton as OneWheelDrivingButton).Deactivate();
    }


    [SerializeField] public GameObject TimeGate;

    /// <summary>
    /// A continue is offered only when there is extra time to grant, at least one way to pay for it
    /// (video or a nonzero cost) and ReviveWindow allows it; otherwise the run finishes. Outside
    /// daily races this sets gameOver and does nothing more.
    /// </summary>
    public void TimeOut()
    {
        gameOver = true;
        EngineSoundController.instance.StopEngine();
        SoundManager.instance.StopHornSound();

        carCamera.speed = playerObj.currentSpeed;

        if (Global.playModeType == Global.PlayModeType.daily_race)
        {
            int continuationCost = dailyQuestMissionInfo.dailyQuestRaceInfo.premiumContinuationCost;
            bool videoContinueCondition = dailyQuestMissionInfo.dailyQuestRaceInfo.videoContinueCondition;
            float stageAdditionalTime = dailyQuestMissionInfo.dailyQuestRaceInfo.stageAdditionalTime;
            bool zeroTime = stageAdditionalTime == 0;

            if(zeroTime || (!videoContinueCondition && continuationCost == 0) || !ReviveWindow.CanRevive)
            {
                FinishGame();
            }
            else
            {
                GameInterface.instance.reviveWindow.Show(continuationCost, videoContinueCondition, stageAdditionalTime);
                GameInterface.instance.blend.SetActive(true);
            }

            
        }
    }

    public DailyQuestMissionInfo dailyQuestMissionInfo;

    /// <summary>
    /// Reschedules itself before any early return, so the loop survives skipped ticks. The delay is
    /// difficulty at the current distance times the spawn period for the current speed.
    /// </summary>
    void GenerateTrafficCars()
    {
        float delay = InGameTSVManager.instance.GetDifficulty(Mathf.RoundToInt(distanceTravelled)) * 
            InGameTSVManager.instance.GetSpawnPeriod((int)playerObj.currentSpeed);
        Invoke("GenerateTrafficCars", delay);

        // Skips this tick when the cap is reached or the player is slower than the table's spawn
        // threshold.
        if (carCount >= trafficCarLimit || playerObj.currentSpeed < InGameTSVManager.instance.PlayerSpeedSpawn)
            return;

        // If the player is in a lane other than the last spawn lane, there is a 50% chance of
        // spawning in the player's lane; otherwise a random lane is drawn that is neither the
        // player's nor the last one. If the player is in the last spawn lane, any lane but that
        // one is drawn.
        int track = 0;
        int playerTrack = GetPlayerTrack();
        if (playerTrack != lastTrackIndex)
        {
            if (playerTrack != -1 && Random.Range(0, 100) < 50)
                track = playerTrack;
            else
            {
                track = Random.Range(0, tracks.Length);
                while (track == playerTrack || track == lastTrackIndex)
                {
                    track = Random.Range(0, tracks.Length);
                }
            }
        }
        else
        {
            track = Random.Range(0, tracks.Length);
            while (track == lastTrackIndex)
            {
                track = Random.Range(0, tracks.Length);
            }
        }

        // Weighted pick: a uniform roll up to the table's total chance is mapped to a car id.
        float value = Random.Range(0f, InGameTSVManager.instance.SpawnListTotalChance);
        int carToSpawn = InGameTSVManager.instance.GetCarIDToSpawn(value);

        // The spawn gap ahead is speed × difficulty × per-car modifier, never below 150, and is
        // placed at 1.33 × gap along x.
        float distanceBetweenCars = playerObj.currentSpeed * InGameTSVManager.instance.GetDifficulty(Mathf.RoundToInt(distanceTravelled)) * 
            InGameTSVManager.instance.GetSpawnDistanceMod(carToSpawn, (int)playerObj.currentSpeed);
        distanceBetweenCars = Mathf.Max(150f, distanceBetweenCars);
        // Tries lanes starting at the chosen one and wrapping, e.g. with four lanes and a start of
        // 2 the order is 2, 3, 0, 1. Rays from the lane's left edge, centre and right edge, each
        // 26.6 long in the lane's traffic direction on the player's layer, must all miss. The car
        // goes into the first lane that passes; if none passes, nothing spawns this tick.
        for (int i = 0; i < tracks.Length; i++)
        {
            int t = (track + i) % tracks.Length;
            Vector3 leftPos = new Vector3(playerObj.transform.position.x + 1.33f * distanceBetweenCars, 1, tracks[t].GetLeft()), rightPos;

            Ray ray = new Ray(leftPos, tracks[t].backward ? Vector3.left : Vector3.right);
            RaycastHit hit;
            if (!Physics.Raycast(ray, out hit, 26.6f, 1 << playerObj.gameObject.layer))
            {
                rightPos = new Vector3(playerObj.transform.position.x + 1.33f * distanceBetweenCars, 1, tracks[t].GetCenter());
                ray = new Ray(rightPos, tracks[t].backward ? Vector3.left : Vector3.right);
                if (!Physics.Raycast(ray, out hit, 26.6f, 1 << playerObj.gameObject.layer))
                {
                    rightPos = new Vector3(playerObj.transform.position.x + 1.33f * distanceBetweenCars, 1, tracks[t].GetRight());
                    ray = new Ray(rightPos, tracks[t].backward ? Vector3.left : Vector3.right);
                    if (!Physics.Raycast(ray, out hit, 26.6f, 1 << playerObj.gameObject.layer))
                    {
                        var trafficCar = Instantiate(trafficCars[carToSpawn]);
                        if (tracks[t].backward)
                            trafficCar.GetComponent<TrafficCar>().backward = true;
                        if (Global.sceneType == Global.SceneType.night_city)
                            trafficCar.GetComponent<TrafficCar>().SetNightReflect();
                        // y comes from the prefab and z from the lane centre.
                        trafficCar.transform.position = new Vector3(playerObj.transform.position.x + 1.33f * distanceBetweenCars, trafficCar.transform.position.y, tracks[t].GetCenter());
                        lastTrackIndex = t;
                        trafficCar.GetComponent<TrafficCar>().trackIndex = t;
                        carCount++;
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the first lane with right &lt;= z &lt;= left, so a z on a shared boundary goes to
    /// the lower index, and -1 when z lies in no lane.
    /// </summary>
    int GetPlayerTrack()
    {
        for (int i = 0; i < tracks.Length; i++)
        {
            if (playerObj.transform.position.z <= tracks[i].GetLeft() && playerObj.transform.position.z >= tracks[i].GetRight())
                return i;
        }
        return -1;
    }

    public void OnOverTake()
    {
        missionController.OnOverTake();
    }

    #region Debug

    /// <summary>
    /// Debug win: in daily races it fills each stat the quest asks for up to its target and moves
    /// distance to the finish; otherwise it leaves 10 seconds on the clock so StageWon is true.
    /// </summary>
    void ForceWin()
    {
        if (Global.playModeType == Global.PlayModeType.daily_race)
        {
            if (dailyQuestMissionInfo.dailyQuestRaceInfo.idAi > 0)
            {
                GameInterface.instance.statisticsMultiplayer.percentage = 0;
            }

            if (dailyQuestMissionInfo.dailyQuestRaceInfo.oneWheel > 0)
            {
                OneWheelDrivingButton.s_DistanceTravelled = dailyQuestMissionInfo.dailyQuestRaceInfo.oneWheel;
            }

            if (dailyQuestMissionInfo.dailyQuestRaceInfo.overtake > 0)
            {
                playerObj.overTaked = dailyQuestMissionInfo.dailyQuestRaceInfo.overtake;
            }

            if (dailyQuestMissionInfo.dailyQuestRaceInfo.wrongWay > 0)
            {
                wrongWayDistance = dailyQuestMissionInfo.dailyQuestRaceInfo.wrongWay;
            }

            distanceTravelled = timeGateController._FinishDistance;
        }
        else
        {
            instance.gameTime = 10f;
        }

        FinishGame();
    }

    /// <summary>
    /// Debug loss: zeroes each quest stat in daily races, or empties the clock so StageWon is
    /// false, then ends the run.
    /// </summary>
    void ForceLose()
    {
        if (Global.playModeType == Global.PlayModeType.daily_race)
        {
            if (dailyQuestMissionInfo.dailyQuestRaceInfo.idAi > 0)
            {
                GameInterface.instance.statisticsMultiplayer.percentage = 1;
            }

            if (dailyQuestMissionInfo.dailyQuestRaceInfo.oneWheel > 0)
            {
                OneWheelDrivingButton.s_DistanceTravelled = 0;
            }

            if (dailyQuestMissionInfo.dailyQuestRaceInfo.overtake > 0)
            {
                playerObj.overTaked = 0;
            }

            if (dailyQuestMissionInfo.dailyQuestRaceInfo.wrongWay > 0)
            {
                wrongWayDistance = 0;
            }
        }
        else
        {
            instance.gameTime = 0;
        }

        FinishGame();
    }

    #endregion
}
