/*
 * Drives the player's car each frame: it turns input flags into braking, accelerating or coasting,
 * moves speed along per-gear curves and moves the car forward, counts overtakes of traffic cars
 * for combos and score, and handles hits on traffic cars and lane barriers. Update is the hub: it
 * settles the braking and acceleration state, runs the combo timer and CheckCloseOverTake, updates
 * speed, then runs the barrier check, wheel spin, RPM and body tilt. Start loads the static
 * scoring values through GetValuesFromTSV. After a crash, the car either restarts 3 seconds later
 * through an Invoke of RestartCar, which ends in the Blink sequence, or ends the game and opens
 * the revive window.
 */
using System;
using UnityEngine;
using System.Linq;

public class PlayerCarControl : CarController
{
	/// <summary>
	/// One gear's speed band. GetCurrentSpeed maps the curve's 0..1 output onto minVel..maxVel,
	/// timeToMax is the number of seconds the curve takes to run from time 0 to 1, and UpdateRPM
	/// maps the position inside the band onto minRPM..maxRPM.
	/// </summary>
	[Serializable]
	public class Gear
	{
		public float acceleration;

		public float minVel;

		public float maxVel;

		public float timeToMax;

		public AnimationCurve curve;

		public float minRPM = 1000f;

		public float maxRPM = 5000f;

		/// <summary>
		/// A shallow copy: the new Gear shares the same AnimationCurve object, so editing the curve
		/// of one affects both.
		/// </summary>
		public Gear Duplicate()
		{
			return new Gear
			{
				acceleration = acceleration,
				minVel = minVel,
				maxVel = maxVel,
				timeToMax = timeToMax,
				curve = curve,
				minRPM = minRPM,
				maxRPM = maxRPM
			};
		}
	}

	/// <summary>
	/// Braking profile. The curve is read at breakTime / timeToMax and scaled into minVel..maxVel,
	/// which gives the deceleration in speed units per second.
	/// </summary>
	[Serializable]
	public class BreakController
	{
		public float timeToMax;

		public float minVel;

		public float maxVel;

		public AnimationCurve curve;

		public BreakController Duplicate()
		{
			return new BreakController
			{
				minVel = minVel,
				maxVel = maxVel,
				timeToMax = timeToMax,
				curve = curve
			};
		}
	}

	private enum BarierCollision
	{
		none,
		left,
		right
	}

	private const float speed100kmh = 6.34f;

	private const float maxAcceleration = 0.35f;

	/// <summary>
	/// Values of _AccelerationValue whose magnitude is under this are sent to the camera and
	/// animator as zero, which gives a dead band around rest.
	/// </summary>
	private const float minAcceleration = 0.05f;

	/// <summary>
	/// Default scoring, replaced by GetValuesFromTSV outside daily races. Points are Base +
	/// ComboStep * (combo - ComboOffset), so with 150/150/1 a third overtake in a row gives 150 +
	/// 150 * 2 = 450.
	/// </summary>
	private static int NearMissBase = 150;

	private static int NearMissComboStep = 150;

	private static int NearMissComboOffset = 1;

	private static int OverTakeBase = 400;

	private static int OverTakeComboStep = 400;

	private static int OverTakeComboOffset = 1;

	public float rotTimeLR = 0.15f;

	public float rotTimeF = 0.25f;

	public float rotTimeB = 0.1f;

	public float maxRotLR = 4f;

	public float maxCarRot = 6f;

	public float maxRotFB = 3f;

	/// <summary>
	/// Set in Awake from PlayerPrefs "acceleration". The default of 0 means the car accelerates
	/// without throttle input.
	/// </summary>
	[NonSerialized]
	public bool autoAcceleration = true;

	public Gear[] gears;

	public BreakController brakeController;

	public int speedUpgrade;

	public int steerUpgrade;

	public int brakeUpgrade;

	public int price;

	public float changeGearTime;

	public string carName;

	/// <summary>
	/// A traffic car becomes an overtake candidate when the lateral gap is under 1.33 times this
	/// value.
	/// </summary>
	private float overTakingDistance = 1f;

	private float currRPM = 1000f;

	/// <summary>
	/// Seconds after an overtake before the combo count lapses.
	/// </summary>
	private static float ComboResetTime = 5f;
	
	public static float NearMissCash = 1f;

	public static float NearMissScore = 1f;

	public static float WrongWayCash = 1f;

	public static float WrongWayScore = 1f;

	public static float SpeedingCash = 1f;

	public static float SpeedingScore = 1f;

	private static float _RotationMod = 1f;

	public static float deadZone = 0.05f;

	/// <summary>
	/// Turn values at or below this magnitude count as driving straight in RotateCar.
	/// </summary>
	private float _MinTurn = 0.005f;

	[SerializeField]
	private float _AccelerationSpeed = 1f;

	[Range(0f, 0.01f)]
	public float _MouseSensitivity = 0.002f;

	[NonSerialized]
	public int overTakedCurrent;

	[NonSerialized]
	public int overTaked;

	[NonSerialized]
	public bool isThrottleOn;

	[NonSerialized]
	public bool isBrakesOn;

	[NonSerialized]
	public bool tiltSteering;

	/// <summary>
	/// Only used without tilt steering. It eases turnValue back to zero at 3 per second, so 0.9
	/// returns to 0 in 0.3 s, and then clears itself.
	/// </summary>
	[NonSerialized]
	public bool turnToZero;

	/// <summary>
	/// While set, Update flips the police lights every 0.25 s and calls Horn every frame.
	/// </summary>
	[NonSerialized]
	public bool hornLoop;

	[NonSerialized]
	public float maxCombo;

	[NonSerialized]
	public float maxSpeedInGame;

	/// <summary>
	/// These three counters add up cumulatively: an overtake at 210 counts toward all three, one at
	/// 175 toward the lower two.
	/// </summary>
	[NonSerialized]
	public float overTakedOver130;

	[NonSerialized]
	public float overTakedOver170;

	[NonSerialized]
	public float overTakedOver205;

	public GameObject carBody;

	public GameObject lightsBack;

	public GameObject singalRed;

	public GameObject signalBlue;

	public GameObject explosive;

	private GameObject lightsFront;

	public Renderer glassRenderer;

	public Renderer[] bodyRenderers;

	public Material nightGlassMaterial;

	[SerializeField]
	private WeatherController _weather;

	/// <summary>
	/// Zero-based. Changes go through GearIndex so that the animator's Shift trigger fires, except
	/// in RestartCar, which writes the field directly.
	/// </summary>
	private int gearIndex;

	/// <summary>
	/// Seconds since braking began, capped at brakeController.timeToMax so the brake curve is read
	/// within 0..1.
	/// </summary>
	private float breakTime;

	/// <summary>
	/// Countdown of a gear change. While it is positive, accelerating holds the speed at the gear's
	/// maxVel, and UpdateRPM blends toward the next gear.
	/// </summary>
	private float gearTime;

	/// <summary>
	/// True while a traffic car has been picked as a candidate and the player has not yet passed
	/// it.
	/// </summary>
	private bool overTaking;

	private TrafficCar overTakingCar;

	/// <summary>
	/// Combo window. It is set to ComboResetTime on each overtake and counted down only while
	/// positive.
	/// </summary>
	private float overTakingTime;

	private GyroControl gyro;

	private float policeSignalsTime;

	private bool show = true;

	private bool accelerating;

	private bool braking;

	private bool sharpTurn;

	/// <summary>
	/// Current position on the gear's curve, in 0..1.
	/// </summary>
	private float currentAccelerationTime;

	/// <summary>
	/// Raised from CarCollision and BarrierCrash. The game-over branch of CarCrash does not raise
	/// it.
	/// </summary>
	public static event Action CrashAction;

	private void LateUpdate()
	{

	}

	public int GetCurrentGear()
	{
		// One-based, for display.
		return gearIndex + 1;
	}

	/// <summary>
	/// Casts from the collider center along world +X, the direction Translate moves the car at yaw
	/// 90, for up to 26.6 units. Only colliders on the car's own layer are tested, and if the first
	/// hit is a TrafficCar it is asked to change track.
	/// </summary>
	public void Horn()
	{
		Vector3 center = carCollider.bounds.center;
		Ray ray = new Ray(center, Vector3.right);
		RaycastHit hitInfo;
		if (Physics.Raycast(ray, out hitInfo, 26.6f, 1 << gameObject.layer)
            && hitInfo.collider.gameObject.GetComponent<TrafficCar>())
		{
			hitInfo.collider.gameObject.GetComponent<TrafficCar>().TryChangeTrack();
		}
	}

	private void Start()
	{
		// The engine sound starts at 1000 RPM, the same value RestartCar uses.
		EngineSoundController.instance.StartEngine(1000f);
		GameObject flare = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("flareNew"));
		// SetParent keeps the world pose, so the prefab's local position and rotation are saved
		// here and put back after parenting under carBody.
		Vector3 localPosition = flare.transform.localPosition;
		Quaternion localRotation = flare.transform.localRotation;
		flare.transform.SetParent(carBody.transform);
		flare.GetComponent<XPosChanger>().xTarget = carCollider.transform.parent;
		flare.transform.localPosition = localPosition;
		flare.transform.localRotation = localRotation;
		lightsFront = flare;
		lightsFront.SetActive(false);
		// Front lights are on only in the night city scene, or when the stage's time of day equals
		// 2. Blink applies the same rule when it finishes.
		if (Global.sceneType == Global.SceneType.night_city || InGameTSVManager.instance.GetTimeOfDay(StageController.s_currentStageID) == 2)
		{
			lightsFront.SetActive(true);
		}

		GetValuesFromTSV();
	}

	/// <summary>
	/// In a daily race this sets only Global.dailyReward, and the static scoring values keep
	/// whatever they held before. Otherwise it loads the combo formula, the per-car cash and score
	/// multipliers, the rotation modifier and the curb size. Lives are given, and the heart UI
	/// shown, only in non-story one-line and two-line modes.
	/// </summary>
	public static void GetValuesFromTSV() {
		if (Global.playModeType == Global.PlayModeType.daily_race) {
			Global.dailyReward = InGameTSVManager.instance.CashNearMiss(StageController.s_currentStageID);
		}
		else {
			NearMissBase = InGameTSVManager.instance.NearMissBase;
			NearMissComboStep = InGameTSVManager.instance.NearMissComboStep;
			NearMissComboOffset = InGameTSVManager.instance.NearMissComboOffset;
			OverTakeBase = InGameTSVManager.instance.OverTakeBase;
			OverTakeComboStep = InGameTSVManager.instance.OverTakeComboStep;
			OverTakeComboOffset = InGameTSVManager.instance.OverTakeComboOffset;
			ComboResetTime = InGameTSVManager.instance.ComboResetSeconds;

			if (!Global.isStoryMode && (Global.playModeType == Global.PlayModeType.one_line || Global.playModeType == Global.PlayModeType.two_line)) {
				LifeAmount = GarageController.CurrentCarInfo.totalLives;
				GameInterface.instance.heartBits.transform.parent.gameObject.SetActive(true);
			}
			else
				GameInterface.instance.heartBits.transform.parent.gameObject.SetActive(false);

			NearMissCash = InGameTSVManager.instance.GetCarNearMissCash(carID);
			NearMissScore = GarageController.CurrentCarInfo.nearMissBonus;
			WrongWayCash = InGameTSVManager.instance.GetCarWrongWayCash(carID);
			WrongWayScore = GarageController.CurrentCarInfo.wrongWayBonus;
			SpeedingCash = InGameTSVManager.instance.GetCarSpeedingCash(carID);
			SpeedingScore = GarageController.CurrentCarInfo.speedingBonus;
			_RotationMod = InGameTSVManager.instance.RotationMod(carID);
			_CurbSize = InGameTSVManager.instance.Curb((int) Global.sceneType);
		}

	}

	private void StartAcceleration()
	{
		accelerating = true;
		// Resumes the curve at the time that matches the current speed, so speed does not jump to
		// the gear's minVel.
		currentAccelerationTime = GetAccelerationTimeForSpeed();
	}

	/// <summary>
	/// Searches down from the current gear for the first band that contains currentSpeed. It never
	/// shifts up, and if no band matches, the gear and curve time stay as they are.
	/// </summary>
	private void UpdateGear()
	{
		for (int index = gearIndex; index >= 0; index--)
		{
			if (currentSpeed >= gears[index].minVel && currentSpeed <= gears[index].maxVel)
			{
				GearIndex = index;
				currentAccelerationTime = GetAccelerationTimeForSpeed();
				break;
			}
		}
	}

	private void UpdateRPM()
	{
		if (gearTime <= 0f)
		{
			// Example: band 100..150 at speed 125 gives progress 0.5, so RPM 1000..5000 gives
			// 3000.
			float gearProgress = (currentSpeed - gears[gearIndex].minVel) / (gears[gearIndex].maxVel - gears[gearIndex].minVel);
			if (gearProgress > 1f)
			{
				gearProgress = 1f;
			}
			currRPM = (gears[gearIndex].maxRPM - gears[gearIndex].minRPM) * gearProgress + gears[gearIndex].minRPM;
			EngineSoundController.instance.SetRPM(currRPM);
			return;
		}
		// During a gear change, gearTime runs from changeGearTime down to 0, so the RPM slides
		// from this gear's maxRPM to the next gear's minRPM, for example 5000 to 3000 with 4000
		// halfway. gearTime is only set when a next gear exists.
		currRPM = gears[gearIndex + 1].minRPM + (gears[gearIndex].maxRPM - gears[gearIndex + 1].minRPM) * (gearTime / changeGearTime);
		EngineSoundController.instance.SetRPM(currRPM);
	}

	private void StopAcceleration()
	{
		accelerating = false;
	}

	private void StartBraking()
	{
		braking = true;
		breakTime = 0f;
		lightsBack.SetActive(true);
		SoundManager.instance.PlayBrakeSound();
	}

	private void StopBraking()
	{
		// Called before braking is cleared so that the gear and curve time fit the speed the
		// brakes left behind.
		UpdateGear();
		braking = false;
		lightsBack.SetActive(false);
	}

	/// <summary>
	/// Inverts the gear curve by scanning time in 0.001 steps for the first point whose speed
	/// reaches currentSpeed. With a linear curve on band 100..150, a speed of 120 gives about 0.4.
	/// It returns 0 if the curve never reaches the speed.
	/// </summary>
	private float GetAccelerationTimeForSpeed()
	{
		for (float time = 0f; time <= 1f; time += 0.001f)
		{
			if (gears[gearIndex].curve.Evaluate(time) * (gears[gearIndex].maxVel - gears[gearIndex].minVel) + gears[gearIndex].minVel >= currentSpeed)
			{
				return time;
			}
		}
		return 0f;
	}

	/// <summary>
	/// Braking returns speed minus a curve-driven deceleration. Accelerating advances the curve
	/// time by deltaTime / timeToMax and returns an absolute speed within the band, not a change in
	/// speed. Coasting loses 1 speed unit per second. Callers handle the band limits.
	/// </summary>
	private float GetCurrentSpeed()
	{
		if (braking)
		{
			// In one-wheel mode the brake factor is scaled by s_BrakeMod. Example: a factor of 0.5
			// with minVel 20 and maxVel 60 gives a deceleration of 40 per second.
			float brakeFactor = brakeController.curve.Evaluate(breakTime / brakeController.timeToMax) * (!OneWheelDrivingButton.IsOnOneWheel ? 1f : OneWheelDrivingButton.s_BrakeMod);
			float deceleration = brakeFactor * (brakeController.maxVel - brakeController.minVel) + brakeController.minVel;
			return currentSpeed - deceleration * Time.deltaTime;
		}
		if (accelerating)
		{
			currentAccelerationTime += Time.deltaTime / gears[gearIndex].timeToMax;
			float speedFactor = gears[gearIndex].curve.Evaluate(currentAccelerationTime);
			return speedFactor * (gears[gearIndex].maxVel - gears[gearIndex].minVel) + gears[gearIndex].minVel;
		}
		return currentSpeed - Time.deltaTime;
	}

	private void CheckCloseOverTake()
	{
		// Below 100, overtakes neither start nor count, and the combo is dropped.
		if (currentSpeed < 100f)
		{
			overTaking = false;
			overTakingTime = 0f;
			overTakedCurrent = 0;
			return;
		}
		if (overTakingTime > 0f)
		{
			overTakingTime -= Time.deltaTime;
			if (overTakingTime < 0f)
			{
				// The combo window has just lapsed: record the best combo, then reset the count
				// shown on screen.
				if (overTakedCurrent > maxCombo)
				{
					maxCombo = overTakedCurrent;
				}
				overTakedCurrent = 0;
				GameInterface.instance.SetComboCount(overTakedCurrent);
			}
		}
		if (!overTaking)
		{			
			// Candidate search. The player's front x edge must lie within the traffic car's x
			// extent, and the smaller of the two z edge gaps must be under the threshold. If
			// several cars qualify, the last one found is kept. The method returns here, so a pass
			// is checked from the next frame on.
			foreach (GameObject carObject in GameObject.FindGameObjectsWithTag("TrafficCar"))
			{
				TrafficCar trafficCar = carObject.GetComponent<TrafficCar>();
				if (trafficCar != null && carCollider.bounds.max.x > trafficCar.carCollider.bounds.min.x && carCollider.bounds.max.x < trafficCar.carCollider.bounds.max.x)
				{
					float gapBehind = Mathf.Abs(carCollider.bounds.min.z - trafficCar.carCollider.bounds.max.z);
					float gapAhead = Mathf.Abs(carCollider.bounds.max.z - trafficCar.carCollider.bounds.min.z);
					float gap = (gapBehind >= gapAhead) ? gapAhead : gapBehind;
					if (gap < 1.33f * overTakingDistance)
					{
						overTakingCar = trafficCar;
						overTaking = true;
					}
				}
			}
			return;
		}
		// An overtake completes once the player's rear x edge is past the tracked car's front. A
		// candidate that is never passed stays tracked until speed drops under 100 or the car is
		// gone.
		if (overTakingCar && carCollider.bounds.min.x > overTakingCar.carCollider.bounds.max.x)
		{
			overTakedCurrent++;
			// The combo counter is shown from the second overtake in a row.
			if (overTakedCurrent > 1) {
				GameInterface.instance.SetComboCount(overTakedCurrent);
			}
			if (OneWheelDrivingButton.IsOnOneWheel)
			{
				OneWheelDrivingButton.s_NearMisses++;
			}
			overTaked++;
			if (Global.isStoryMode) {
				StageController.Current.OnOverTake();
			}
			GameController.instance.OnOverTake();
			if (currentSpeed >= 205f)
			{
				overTakedOver205 += 1f;
				overTakedOver170 += 1f;
				overTakedOver130 += 1f;
			}
			else if (currentSpeed >= 170f)
			{
				overTakedOver170 += 1f;
				overTakedOver130 += 1f;
			}
			else if (currentSpeed >= 130f)
			{
				overTakedOver130 += 1f;
			}
			SoundManager.instance.PlayOvertakeSound();
			if (Global.playModeType != Global.PlayModeType.daily_race) {
				int points = 0;
				// Example with default values: a car with backward set, overtaken as the second of
				// a combo, scores 400 + 400 * (2 - 1) = 800 before the multiplier.
				if (overTakingCar.backward) {
					points = OverTakeBase + OverTakeComboStep * (overTakedCurrent - OverTakeComboOffset);
				}
				else {
					points = NearMissBase + NearMissComboStep * (overTakedCurrent - NearMissComboOffset);
				}
				// One-wheel mode uses s_OneWheelNearMissScoreMod in place of NearMissScore. Its
				// points build up in s_NearMissScore with no floating text, but they are still
				// added to the score.
				points = Mathf.RoundToInt(points * (!OneWheelDrivingButton.IsOnOneWheel ? NearMissScore : OneWheelDrivingButton.s_OneWheelNearMissScoreMod));
				if (OneWheelDrivingButton.IsOnOneWheel) {
					OneWheelDrivingButton.s_NearMissScore += points;
				}
				else
					GameInterface.instance.ShowFloatingText(GameController.instance.carCamera.GetComponent<Camera>().WorldToViewportPoint(transform.position), points, true);
				GameController.instance.AddScore(points);
			}
			else {
				// Daily races only show dailyReward, doubled when either PlayerPrefs flag is 1. No
				// score is added here.
				int num = Global.dailyReward;
				if (PlayerPrefs.GetInt("doubleMoney", 0) == 1 || PlayerPrefs.GetInt("doubleMoneyNoAds", 0) == 1)
					num *= 2;
				GameInterface.instance.ShowFloatingText(GameController.instance.carCamera.GetComponent<Camera>().WorldToViewportPoint(transform.position), num, false);
				
			}
			overTaking = false;
			overTakingTime = ComboResetTime;
		}
		else if (overTakingCar == null)
		{
			// Unity's null check is also true for a destroyed car, so a tracked car that was
			// removed stops the tracking.
			overTaking = false;
		}
	}

	private void Awake()
	{
		// Needs at least one gear. The car starts at the lowest gear's minVel, and maxSpeed is the
		// top gear's maxVel.
		currentSpeed = gears[0].minVel;
		// A PlayerPrefs value of 0, the default, selects auto acceleration and tilt steering.
		autoAcceleration = (PlayerPrefs.GetInt("acceleration", 0) == 0);
		tiltSteering = (PlayerPrefs.GetInt("steering", 0) == 0);
		maxSpeed = gears[gears.Length - 1].maxVel;
		gyro = GyroControl.Instance;
	}

	/// <summary>
	/// A survivable hit. It stops movement, drops overtake tracking on this car, raises
	/// CrashAction, stores the car and its x offset for ResetSpeedAndPosAfterCrash, schedules
	/// RestartCar in 3 s, removes the traffic car and stops the engine sound.
	/// </summary>
	private void CarCollision(TrafficCar trafficCar)
	{
		if (trafficCar == null) {
			return;
		}
		if (overTakingCar == trafficCar) {
			overTakingCar = null;
		}
		isMoving = false;
		removingTrafficCarAfterCrash = true;
		if (CrashAction != null) {
			CrashAction();
		}
		// The offset is taken before RemoveCar is called.
		dist = trafficCar.transform.position.x - transform.position.x;
		removedCar = trafficCar;
		Invoke("RestartCar", 3f);
		trafficCar.RemoveCar(true);
		EngineSoundController.instance.StopEngine();
	}

	public static int Life_amount;
	/// <summary>
	/// The setter tells the UI whether the value went down. Writing Life_amount directly skips the
	/// UI update.
	/// </summary>
	public static int LifeAmount {
		get { return Life_amount; }
		set {
			var hurt = Life_amount > value;
			Life_amount = value; 
			GameInterface.instance.UpdateLifes(hurt);
		}
	}

	/// <summary>
	/// Ignored while the car is not moving. Story, free, time-challenge and daily-race runs, or any
	/// run with more than one life, lose a life and go through CarCollision. Otherwise the game
	/// ends: explosions at both cars, camera shake, and the revive window after 1 s.
	/// </summary>
	private void CarCrash(TrafficCar trafficCar)
	{
		if (!isMoving)
			return;

		GameController.instance.crashes++;

		(GameInterface.instance.hornButton as OneWheelDrivingButton).Deactivate();

		if ((Global.isStoryMode || Global.playModeType == Global.PlayModeType.free_mode ||
			Global.playModeType == Global.PlayModeType.time_challenge ||
			Global.playModeType == Global.PlayModeType.daily_race || LifeAmount > 1)) {
			LifeAmount--;
			GameController.instance.carCamera.Crash((turnValue <= 0f) ?
				CarCamera.CrashDirection.Crash_Right : CarCamera.CrashDirection.Crash_Left);

			CarCollision(trafficCar);
			if (Global.isStoryMode) {
				StageController.Current.OnCrash(false);
			}
			return;
		}

		if (overTakingCar == trafficCar) {
			overTakingCar = null;
		}
		GameController.instance.gameOver = true;
		SoundManager.instance.StopHornSound();
		PlayerPrefs.SetInt("deadCount", PlayerPrefs.GetInt("deadCount", 0) + 1);

		GameObject explosion = UnityEngine.Object.Instantiate(explosive);
		Vector3 position = gameObject.transform.position;
		// Each explosion sits at 0.75 of its collider's top height and is moved back by 40% of
		// that collider's x size. The second one is parented to the traffic car so it follows it.
		position.y = carCollider.bounds.max.y * 0.75f;
		position.x -= carCollider.bounds.size.x * 0.4f;
		explosion.transform.position = position;
		explosion = UnityEngine.Object.Instantiate(explosive);
		position = trafficCar.gameObject.transform.position;
		position.y = trafficCar.carCollider.bounds.max.y * 0.75f;
		position.x -= trafficCar.carCollider.bounds.size.x * 0.4f;
		explosion.transform.position = position;
		explosion.transform.parent = trafficCar.transform;
		trafficCar.BlackOut();
		trafficCar.Jump(3f);
		GameController.instance.carCamera.Crash((turnValue > 0f) ?
			CarCamera.CrashDirection.Crash_Left : CarCamera.CrashDirection.Crash_Right);

		Shake shake = GameController.instance.carCamera.gameObject.AddComponent<Shake>();
		shake.StartShake(0.013f);
		GameController.instance.carCamera.speed = 30f;
		GameInterface.instance.Invoke("OpenReviveWindow", 1f);
		turnValue = 0f;
		currentSpeed = 0f;
	}

	/// <summary>
	/// Ignored while stopped or during the tutorial. With more than one life it costs a life and
	/// restarts. On the last life, story runs and modes other than one-line and two-line restart
	/// without losing a life, and one-line and two-line runs end the game.
	/// </summary>
	private void BarrierCrash(CarCamera.CrashDirection direction)
	{
		if (!isMoving)
			return;

		if (TutorialController.tutorialOn)
			return;

		if (CrashAction != null)
			CrashAction();

		GameInterface.instance.whiteScreen.Show();
		GameController.instance.crashes++;

		(GameInterface.instance.hornButton as OneWheelDrivingButton).Deactivate();


		if (LifeAmount > 1) {
			LifeAmount--;
			GameController.instance.carResetting = true;
			Invoke("RestartCar", 3f);
			// The camera takes the pre-crash speed before currentSpeed is set to zero at the end.
			GameController.instance.carCamera.speed = currentSpeed;
			isMoving = false;
			GameController.instance.carCamera.Crash(direction);
		} else {
			if (Global.isStoryMode || Global.playModeType != Global.PlayModeType.one_line &&
				Global.playModeType != Global.PlayModeType.two_line) {
				GameController.instance.carCamera.Crash(direction);
				isMoving = false;
				GameController.instance.carResetting = true;
				Invoke("RestartCar", 3f);
				GameController.instance.carCamera.speed = currentSpeed;
				if (Global.isStoryMode) {
					StageController.Current.OnCrash(false);
				}
			}
			else {
				GameController.instance.gameOver = true;
				SoundManager.instance.StopHornSound();
				PlayerPrefs.SetInt("deadCount", PlayerPrefs.GetInt("deadCount", 0) + 1);
				GameController.instance.carCamera.Crash(direction);
				GameInterface.instance.Invoke("OpenReviveWindow", 1f);
			}
		}
		turnValue = 0f;
		currentSpeed = 0f;
	}

	private void ResetTime()
	{
		Time.timeScale = 1f;
	}

	/// <summary>
	/// Only tags containing "TrafficCar" count. Backward cars and one-wheel driving always crash.
	/// Under speed 60 the hit is a soft collision. From 60 to 80 it is soft when throttle is off or
	/// auto-accelerate is braking, a crash when |turnValue| &gt; 0.25, and soft otherwise. From 80
	/// up it is a crash.
	/// </summary>
	private void OnCollisionEnter(Collision incomingCollision)
	{
		if (incomingCollision.collider.tag.Contains("TrafficCar"))
		{
			GameInterface.instance.whiteScreen.Show();
			TrafficCar trafficCar = incomingCollision.gameObject.GetComponent<TrafficCar>();
			if (trafficCar == null) {
				return;
			}
			// Hitting a car other than the one being followed ends the follow.
			if (trafficCar != removedCar) {
				removingTrafficCarAfterCrash = false;
			}
			if (trafficCar.backward || OneWheelDrivingButton.IsOnOneWheel) {
				CarCrash(trafficCar);
			}
			else if (currentSpeed < 60f) {
				CarCollision(trafficCar);
				if (Global.isStoryMode) {
					StageController.Current.OnCrash(true);
				}
			}
			else if (currentSpeed < 80f) {
				if (!isThrottleOn || (autoAcceleration && isBrakesOn)) {
					CarCollision(trafficCar);
					if (Global.isStoryMode) {
						StageController.Current.OnCrash(true);
					}
				} else if (turnValue < -0.25f || turnValue > 0.25f) {
					CarCrash(trafficCar);
				}
				else {
					CarCollision(trafficCar);
					if (Global.isStoryMode) {
						StageController.Current.OnCrash(true);
					}
				}
			}
			else {
				CarCrash(trafficCar);
			}
		}
	}

	private void SharpTurn()
	{
		sharpTurn = true;
		SoundManager.instance.PlaySharpTurnSound();
	}

	private void Update()
	{
		// Nothing runs during game over, a barrier reset or pause. A soft collision stops only the
		// part after the isMoving check.
		if (GameController.instance.gameOver || GameController.instance.carResetting || GameController.instance.isPaused)
			return;

		if (tiltSteering) {
			// In tilt mode the gyro sets turnValue each frame. Otherwise it comes from elsewhere,
			// and only the ease back to zero happens here.
			turnValue = gyro.currentInput;
		} else {
			if (turnToZero) {
				if (turnValue > 0f) {
					turnValue -= Time.deltaTime * 3f;
					if (turnValue <= 0f) {
						turnValue = 0f;
						turnToZero = false;
					}
				}
				else {
					turnValue += Time.deltaTime * 3f;
					if (turnValue >= 0f) {
						turnValue = 0f;
						turnToZero = false;
					}
				}
			}
		}

		// Braking starts and stops on changes of isBrakesOn.
		if (!braking && isBrakesOn)
		{
			StartBraking();
		}
		else if (braking && !isBrakesOn)
		{
			StopBraking();
		}
		if (!braking)
		{
			// Auto acceleration starts without throttle, except in the tutorial. It stops on
			// throttle release in manual mode or on brake in auto mode.
			if (!accelerating && (isThrottleOn || (autoAcceleration && !TutorialController.tutorialOn)))
			{
				StartAcceleration();
			}
			if (accelerating && ((!autoAcceleration && !isThrottleOn) || (autoAcceleration && isBrakesOn)))
			{
				StopAcceleration();
			}
		}
		else if (accelerating)
		{
			StopAcceleration();
		}
		// The state changes above still happen while stopped, but nothing moves.
		if (!isMoving)
		{
			return;
		}
		if (hornLoop)
		{
			if (policeSignalsTime <= 0f)
			{
				TogglePoliceSignals();
				// Adding rather than setting keeps the overshoot, so the flip rate stays near 4
				// per second.
				policeSignalsTime += 0.25f;
			}
			else
			{
				policeSignalsTime -= Time.deltaTime;
			}
			Horn();
		}
		// overTakingTime stays negative after a window lapses, because it is only counted down
		// while positive. This reset therefore repeats each frame until the next overtake or until
		// speed drops under 100.
		if (overTakingTime < 0f)
		{
			if (overTakedCurrent > maxCombo)
			{
				maxCombo = overTakedCurrent;
			}
			overTakedCurrent = 0;
			GameInterface.instance.SetComboCount(overTakedCurrent);
		}
		CheckCloseOverTake();
		if (braking)
		{
			breakTime += Time.deltaTime;
			if (breakTime > brakeController.timeToMax)
			{
				breakTime = brakeController.timeToMax;
			}
			currentSpeed = GetCurrentSpeed();
			// Drops one gear per frame while below the band. In the lowest gear, speed is held at
			// its minVel, so the car never goes slower than gears[0].minVel.
			if (currentSpeed < gears[gearIndex].minVel)
			{
				if (gearIndex > 0)
				{
					GearIndex--;
				}
				else
				{
					currentSpeed = gears[gearIndex].minVel;
				}
			}
			_AccelerationValue -= Time.deltaTime * _AccelerationSpeed;
		}
		else if (accelerating)
		{
			if (gearTime > 0f)
			{
				gearTime -= Time.deltaTime;
				// After the pause, the gear shifts up only if speed is still at the band top. The
				// new gear's curve restarts at time 0.
				if (gearTime <= 0f && currentSpeed >= gears[gearIndex].maxVel)
				{
					GearIndex++;
					currentAccelerationTime = 0f;
				}
			}
			else
			{
				currentSpeed = GetCurrentSpeed();
				// Speed is capped at the band top. In the top gear no change is started, so it
				// stays at maxVel.
				if (currentSpeed >= gears[gearIndex].maxVel)
				{
					currentSpeed = gears[gearIndex].maxVel;
					if (gearIndex < gears.Length - 1)
					{
						gearTime = changeGearTime;
					}
				}
			}
			if (currentSpeed > maxSpeedInGame)
			{
				maxSpeedInGame = currentSpeed;
			}
			_AccelerationValue += Time.deltaTime * _AccelerationSpeed;
		}
		else
		{
			currentSpeed = GetCurrentSpeed();
			if (currentSpeed < gears[gearIndex].minVel)
			{
				if (gearIndex > 0)
				{
					GearIndex--;
				}
				else
				{
					currentSpeed = gears[gearIndex].minVel;
				}
			}
			// Coasting pushes the value toward zero. Near zero it stays within one step of zero.
			float direction = (_AccelerationValue > 0f) ? -1f : 1f;
			_AccelerationValue += direction * Time.deltaTime * _AccelerationSpeed;
		}
		_AccelerationValue = Mathf.Clamp(_AccelerationValue, -1f, 1f);
		GameController.instance.carCamera.Accelerate((Mathf.Abs(_AccelerationValue) >= minAcceleration) ? _AccelerationValue : 0f);
		SetAccelerationAnim();
		ResetSpeedAndPosAfterCrash();
		SetSharpTurn();
		// Moves along local z, which is world +X at yaw 90, at the speed converted by
		// Global.GetUnitySpeed.
		gameObject.transform.Translate(new Vector3(0f, 0f, Global.GetUnitySpeed(currentSpeed) * Time.deltaTime));
		if (GameController.instance.blockTurning) {
			turnValue = 0f;
		}
		// Yaw is left unchanged while a RestartCar call is pending. Otherwise it is turnValue *
		// turnSpeed around 90, or around 270 when backward.
		if (!IsInvoking("RestartCar")) {
			gameObject.transform.rotation = Quaternion.Euler(gameObject.transform.rotation.x, turnValue * turnSpeed + (!backward ? 90 : 270), gameObject.transform.rotation.z);
		}
		CheckBarrierCrashAndAnim();
		RotateWheels();
		UpdateRPM();
		RotateCar();
	}

	private void SetAccelerationAnim()
	{
		if (_Animator != null)
		{
			_Animator.SetFloat("Accelerate", (Mathf.Abs(_AccelerationValue) > minAcceleration) ? _AccelerationValue : 0f);
			// Strong deceleration turns off the one-wheel button.
			if (_AccelerationValue < -0.05f)
			{
				(GameInterface.instance.hornButton as OneWheelDrivingButton).Deactivate();
			}
		}
	}

	/// <summary>
	/// While following a removed car, the player takes its speed and keeps the stored x offset
	/// behind it. Once that car is gone, the follow ends.
	/// </summary>
	private void ResetSpeedAndPosAfterCrash()
	{
		if (removingTrafficCarAfterCrash)
		{
			if (removedCar != null)
			{
				currentSpeed = removedCar.currentSpeed;
				transform.position = new Vector3(removedCar.transform.position.x - dist, transform.position.y, transform.position.z);
			}
			else
			{
				removingTrafficCarAfterCrash = false;
			}
		}
	}

	/// <summary>
	/// Hysteresis: above speed 100 the sound plays once when |turnValue| goes past 0.8 and rearms
	/// only after it falls to 0.2 or below. Holding 0.9 and easing to 0.5 does not play it again.
	/// </summary>
	private void SetSharpTurn()
	{
		if (currentSpeed > 100f)
		{
			if (!sharpTurn)
			{
				if (Mathf.Abs(turnValue) > 0.8f)
				{
					SharpTurn();
				}
			}
			else if (Mathf.Abs(turnValue) <= 0.2f)
			{
				sharpTurn = false;
			}
		}
		else
		{
			sharpTurn = false;
		}
	}

	private static float _CurbSize;
	/// <summary>
	/// Lanes lie along z. The limits are the first track's left line plus the curb and the last
	/// track's right line minus the curb. Each side test adds 10% of the collider's x size as a
	/// margin. Barriers are ignored while in a bay.
	/// </summary>
	private void CheckBarrierCrashAndAnim()
	{
		float margin = 0.1f;
		if (transform.position.z + carCollider.bounds.size.x * margin >= GameController.instance.tracks[0].leftLine.transform.position.z + _CurbSize)
		{
			if (!BayController.s_InBay)
			{
				BarrierCrash(CarCamera.CrashDirection.Crash_Left);
			}
		}
		else if (transform.position.z - carCollider.bounds.size.x * margin <= GameController.instance.tracks[GameController.instance.tracks.Length - 1].rightLine.transform.position.z - _CurbSize && !BayController.s_InBay)
		{
			BarrierCrash(CarCamera.CrashDirection.Crash_Right);
		}
	}

	private void RotateWheels()
	{
		foreach (Transform wheel in wheelObjs)
		{
			if (wheel != null)
			{
				// wheelRotate picks the local axis the wheels spin on.
				if (!wheelRotate)
				{
					wheel.Rotate(wheelSpeed * Time.deltaTime, 0f, 0f);
				}
				else
				{
					wheel.Rotate(0f, 0f, wheelSpeed * Time.deltaTime);
				}
			}
		}
	}

	public void ShowPoliceSignals()
	{
		hornLoop = true;
		singalRed.SetActive(true);
		// Red starts on, and the first flip comes after 0.25 s. Flipping both lights alternates
		// them only because HidePoliceSignals leaves blue off.
		policeSignalsTime = 0.25f;
	}

	public void HidePoliceSignals()
	{
		hornLoop = false;
		singalRed.SetActive(false);
		signalBlue.SetActive(false);
	}

	private void TogglePoliceSignals()
	{
		singalRed.SetActive(!singalRed.activeSelf);
		signalBlue.SetActive(!signalBlue.activeSelf);
	}

	/// <summary>
	/// Sends the turn to the camera. A car with an animator gets the Turn parameter and the turn
	/// layer weight and stops here. Cars without one tilt carBody by hand: pitch from brakes and
	/// throttle, roll from steering.
	/// </summary>
	private void RotateCar()
	{
		bool turning = Mathf.Abs(turnValue) > _MinTurn;
		GameController.instance.carCamera.Turn(turning ? turnValue : 0f);

		if (_Animator != null)
		{
			_Animator.SetLayerWeight(1, turning ? 1f : 0f);
			if (turning)
			{
				_Animator.SetFloat("Turn", turnValue * (!OneWheelDrivingButton.IsOnOneWheel ? _RotationMod : OneWheelDrivingButton.s_TurnMod));
			}
			return;
		}
		if (isBrakesOn)
		{
			Vector3 localEulerAngles = carBody.transform.localEulerAngles;
			// Euler angles read back in 0..360, so values above 180 are made negative before the
			// signed limits apply.
			if (localEulerAngles.x > 180f)
			{
				localEulerAngles.x -= 360f;
			}
			// Braking pitches up at maxRotFB / rotTimeB degrees per second, 30 with the defaults.
			// Throttle below uses maxRotFB * rotTimeF, which is 0.75.
			localEulerAngles.x += Time.deltaTime * maxRotFB / rotTimeB;
			if (localEulerAngles.x > maxRotFB)
			{
				localEulerAngles.x = maxRotFB;
			}
			carBody.transform.localEulerAngles = localEulerAngles;
		}
		else if ((isThrottleOn || autoAcceleration) && gearTime <= 0f)
		{
			Vector3 localEulerAngles = carBody.transform.localEulerAngles;
			if (localEulerAngles.x > 180f)
			{
				localEulerAngles.x -= 360f;
			}
			localEulerAngles.x -= Time.deltaTime * maxRotFB * rotTimeF;
			if (localEulerAngles.x < -maxRotFB)
			{
				localEulerAngles.x = -maxRotFB;
			}
			carBody.transform.localEulerAngles = localEulerAngles;
		}
		else
		{
			Vector3 localEulerAngles = carBody.transform.localEulerAngles;
			if (localEulerAngles.x > 180f)
			{
				localEulerAngles.x -= 360f;
			}
			if (localEulerAngles.x < 0f)
			{
				localEulerAngles.x += Time.deltaTime * maxRotFB * rotTimeF * 0.7f;
				if (localEulerAngles.x > 0f)
				{
					localEulerAngles.x = 0f;
				}
			}
			else if (localEulerAngles.x > 0f)
			{
				localEulerAngles.x -= Time.deltaTime * maxRotFB * rotTimeB * 0.7f;
				if (localEulerAngles.x < 0f)
				{
					localEulerAngles.x = 0f;
				}
			}
			carBody.transform.localEulerAngles = localEulerAngles;
		}
		if (Mathf.Abs(turnValue) > 0.1f)
		{
			// The roll limit grows with speed up to 100. At speed 50 it is 0.5 * maxRotLR, or 2
			// degrees.
			float speedFactor = currentSpeed / 100f;
			if (speedFactor > 1f)
			{
				speedFactor = 1f;
			}
			Vector3 localEulerAngles = carBody.transform.localEulerAngles;
			if (localEulerAngles.z > 180f)
			{
				localEulerAngles.z -= 360f;
			}
			if (turnValue > 0f)
			{
				localEulerAngles.z -= Time.deltaTime * turnValue * maxRotLR * rotTimeLR;
				if (localEulerAngles.z < -maxRotLR * speedFactor)
				{
					localEulerAngles.z = -maxRotLR * speedFactor;
				}
			}
			else if (turnValue < 0f)
			{
				localEulerAngles.z -= Time.deltaTime * turnValue * maxRotLR * rotTimeLR;
				if (localEulerAngles.z > maxRotLR * speedFactor)
				{
					localEulerAngles.z = maxRotLR * speedFactor;
				}
			}
			carBody.transform.localEulerAngles = localEulerAngles;
		}
		else
		{
			Vector3 carAngles = transform.localEulerAngles;
			Vector3 localEulerAngles = carBody.transform.localEulerAngles;
			if (localEulerAngles.z > 180f)
			{
				localEulerAngles.z -= 360f;
			}
			if (localEulerAngles.z < 0f)
			{
				localEulerAngles.z += Time.deltaTime * maxRotLR * rotTimeLR * 0.7f;
				if (localEulerAngles.z > 0f)
				{
					localEulerAngles.z = 0f;
				}
			}
			else if (localEulerAngles.z > 0f)
			{
				localEulerAngles.z -= Time.deltaTime * maxRotLR * rotTimeLR * 0.7f;
				if (localEulerAngles.z < 0f)
				{
					localEulerAngles.z = 0f;
				}
			}
			if (carAngles.y < 90f)
			{
				carAngles.y += Time.deltaTime * maxCarRot * rotTimeLR * 0.7f;
				if (carAngles.y > 90f)
				{
					carAngles.y = 90f;
				}
			}
			else if (carAngles.y > 90f)
			{
				carAngles.y -= Time.deltaTime * maxCarRot * rotTimeLR * 0.7f;
				if (carAngles.y < 90f)
				{
					carAngles.y = 90f;
				}
			}
			carBody.transform.localEulerAngles = localEulerAngles;
		}
	}

	private void RestartCar()
	{
		// Puts the car at the camera's x minus cameraDelta.x, with y and z at zero.
		gameObject.transform.position = new Vector3(GameController.instance.carCamera.transform.position.x - GameController.instance.carCamera.cameraDelta.x, 0f, 0f);
		currentSpeed = gears[0].minVel;
		// Written directly, so the Shift trigger does not fire.
		gearIndex = 0;
		currentAccelerationTime = 0f;
		blinkCount = 0;
		StartBlinking();
		GameController.instance.carCamera.StopAnimation();
		GameController.instance.carCamera.StartCamera();
		removingTrafficCarAfterCrash = false;
		isMoving = true;
		GameController.instance.playerObj.carCollider.enabled = true;
		GameController.instance.carResetting = false;
		EngineSoundController.instance.StartEngine(1000f);
		SoundManager.instance.PlayHornSound();
		BayController.s_InBay = false;
	}

	private void StartCar()
	{
		gameObject.SetActive(true);
	}

	private int blinkCount;

	public void StartBlinking() {
		show = true;
		blinkCount = 0;
		Blink();
	}

	/// <summary>
	/// blinkCount is incremented before the test. Calls 1 to 7 flip visibility 0.2 s apart, and the
	/// first flip hides the body because show starts true. The 8th call restores everything, about
	/// 1.4 s later. The collider stays a trigger during blinking, so it gets no OnCollisionEnter.
	/// </summary>
	private void Blink() {
		show = !show;
		if (++blinkCount < 8)
		{
			for (int i = 0; i < carBody.transform.childCount; i++)
			{
				carBody.transform.GetChild(i).gameObject.SetActive(show);
			}
			lightsFront.SetActive(show);
			carCollider.isTrigger = true;
			Invoke("Blink", 0.2f);
		}
		else
		{
			carCollider.isTrigger = false;
			for (int j = 0; j < carBody.transform.childCount; j++)
			{
				carBody.transform.GetChild(j).gameObject.SetActive(true);
			}
			lightsBack.SetActive(false);
			lightsFront.SetActive(Global.sceneType == Global.SceneType.night_city || InGameTSVManager.instance.GetTimeOfDay(StageController.s_currentStageID) == 2);
		}
	}

	public void ChangeDecal(int decalIndex, int decalColorIndex)
	{
		// Renderer.material gives this renderer its own material instance, so the decal change
		// affects only this car.
		bodyRenderers[0].material.SetTexture("_Decal", CarsData.instance.cars[carID].decals[decalIndex].DecalTexture);
		bodyRenderers[0].material.SetColor("_DecalColor", CarsData.instance.cars[carID].decalsColors[decalColorIndex]);
	}

	public float CurrentRPM
	{
		get
		{
			return currRPM;
		}
	}

	public float MaxRPM
	{
		get
		{
			// Needs at least two gears. It reads the second-to-last gear's maxRPM.
			return gears[gears.Length - 2].maxRPM;
		}
	}

	public float MaxSpeed
	{
		get
		{
			return gears[gears.Length - 1].maxVel;
		}
	}

	public float SpeedRatio
	{
		get
		{
			// 1 at the top gear's maxVel.
			return currentSpeed / MaxSpeed;
		}
	}

	public int GearIndex
	{
		get
		{
			return gearIndex;
		}
		private set
		{
			// The Shift trigger fires only on a real change.
			if (gearIndex != value)
			{
				gearIndex = value;
				if (_Animator != null)
				{
					_Animator.SetTrigger("Shift");
				}
			}
		}
	}

	/// <summary>
	/// Optional. When it is null, RotateCar tilts carBody by hand.
	/// </summary>
	public Animator _Animator;

	private float _AccelerationValue;

	public Transform cameraHolder;

	/// <summary>
	/// Removed car's x minus the player's x at the moment of the hit.
	/// </summary>
	private float dist;

	private bool removingTrafficCarAfterCrash;

	private TrafficCar removedCar;

	public static int carID;

	public void PlayAnimation(bool isPlaying)
	{
		// A speed of 0 freezes the animator on its current frame.
		_Animator.speed = (isPlaying ? 1f : 0f);
	}

	private void OnApplicationPause(bool paused)
	{
		// Pauses the game when the app is suspended. Nothing happens on resume.
		if (paused)
		{
			GameInterface.instance.Pause();
		}
	}
}
