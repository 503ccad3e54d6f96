/*
 * Runs the in-race HUD and its windows, reached through the static instance set in Awake. Each
 * frame it copies the throttle and brake buttons onto the player's car and shows the remaining
 * game time. It shows the control set chosen in PlayerPrefs and hides it while the revive or
 * result windows are open. Pausing freezes Time.timeScale and raises flags on GameController and
 * Multiplayer. Leaving the race goes through loader_scene, with Global.sceneToLoad naming the
 * scene that follows. It also runs the 3-2-1 countdown and draws the hearts, the combo label and
 * the floating score texts.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameInterface : MonoBehaviour
{
	public static GameInterface instance;

	[Header("Controls")]
	public GameBoolButton throttleButton;
	public GameBoolButton brakeButton;
	public GameBoolButton bigBrakeButton;
	public GameBoolButton hornButton;
	public GameObject leftArrow;
	public GameObject rightArrow;
	public GameObject swipe;

	[Header("HUD")]
	public TextMesh timeText;
	public TextMesh comboText;
	public TextMesh counterText;
	public GameObject heartBits;
	public FloatingText floatingText;
	public Camera interfaceCamera;
	public WhiteScreen whiteScreen;
	public GameObject brokenGlass;
	public GameObject blend;
	public StageDistanceMultiplayer statisticsMultiplayer;
	public MissionControllerGUI missionControllerGUI;

	[Header("Windows")]
	public GameObject pauseWindow;
	public GameObject languagePopup;
	public GameObject paneControllsSelect;
	public GameObject loadingWindow;
	public ReviveWindow reviveWindow;
	public ShowResultsOrVideo resultWindow;
	public TutorialController tutorialController;
	public DailyQuestSummaryController dailyQuestSummaryController;

	[NonSerialized]
	public bool counting;
	[NonSerialized]
	public bool isInterfaceReady;

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		SetComboCount(0);
		EnableInterface();
	}

	void Update()
	{
		// Update needs GameController.instance and its playerObj for as long as this HUD is
		// active.
		PlayerCarControl player = GameController.instance.playerObj;
		player.isThrottleOn = throttleButton.isPressed;
		player.isBrakesOn = brakeButton.isPressed || bigBrakeButton.isPressed;

		// Negative time shows as 0, and fractions round up: 4.2 seconds shows as 5.
		timeText.text = Mathf.CeilToInt(Mathf.Max(GameController.instance.gameTime, 0f)).ToString();
	}

	/// <summary>
	/// Rounds to the given number of decimals: 3.14159 with 2 gives 3.14.
	/// </summary>
	public static float ChangeFloat(float value, int digits)
	{
		float mod = Mathf.Pow(10f, digits);
		return Mathf.Round(value * mod) / mod;
	}

	// shows the controls of the steering and acceleration the player chose
	public void EnableInterface()
	{
		int steering = PlayerPrefs.GetInt("steering", 0);
		bool manual = PlayerPrefs.GetInt("acceleration", 0) == 1;

		// Manual acceleration shows throttle and brake. In automatic mode, steering 1 shows the
		// arrows with the big brake, and other modes show the plain brake. Steering 2 adds the
		// swipe area.
		throttleButton.gameObject.SetActive(manual);
		brakeButton.gameObject.SetActive(manual || steering != 1);
		bigBrakeButton.gameObject.SetActive(!manual && steering == 1);
		leftArrow.SetActive(steering == 1);
		rightArrow.SetActive(steering == 1);
		swipe.SetActive(steering == 2);
		hornButton.gameObject.SetActive(true);
		isInterfaceReady = true;
	}

	public void DisableInterface()
	{
		isInterfaceReady = false;
		throttleButton.gameObject.SetActive(false);
		brakeButton.gameObject.SetActive(false);
		bigBrakeButton.gameObject.SetActive(false);
		leftArrow.SetActive(false);
		rightArrow.SetActive(false);
		swipe.SetActive(false);
		hornButton.gameObject.SetActive(false);
	}

	public void Pause()
	{
		languagePopup.SetActive(false);
		pauseWindow.SetActive(true);
		GameController.instance.isPaused = true;
		Multiplayer.pause = true;
		// WaitForSeconds runs on scaled time, so a running countdown also halts while paused.
		Time.timeScale = 0f;
	}

	void Resume()
	{
		pauseWindow.SetActive(false);
		GameController.instance.isPaused = false;
		Multiplayer.pause = false;
		Time.timeScale = 1f;
	}

	public void Restart()
	{
		// The race is counted as played before the same scene is reloaded.
		Global.IncreaseRacesPlayed();
		LoadThroughLoader(SceneManager.GetActiveScene().name);
	}

	public void OpenGarage()
	{
		Global.garageFirst = true;
		LoadThroughLoader("MainMenu");
	}

	public void OpenShop()
	{
		Global.shopFirst = true;
		LoadThroughLoader("MainMenu");
	}

	void LoadThroughLoader(string scene)
	{
		loadingWindow.SetActive(true);
		// timeScale is global and survives scene loads, so it is reset here or the next scene
		// would start frozen after a pause.
		Time.timeScale = 1f;
		Global.sceneToLoad = scene;
		// The loader scene comes first, and the scene to follow is left in Global.sceneToLoad;
		// loadingOperation exposes the async load.
		Global.loadingOperation = SceneManager.LoadSceneAsync("loader_scene");
	}

	void OpenReviveWindow()
	{
		// The controls are hidden so they cannot be pressed behind the window.
		DisableInterface();
		reviveWindow.Show();
	}

	public void OpenResultWindow()
	{
		DisableInterface();
		resultWindow.gameObject.SetActive(true);
		resultWindow.Show();
	}

	public void CloseResultWindow()
	{
		resultWindow.gameObject.SetActive(false);
		blend.SetActive(false);
		// Brings back the controls that OpenResultWindow hid, again following the saved
		// preferences.
		EnableInterface();
	}

	public void StartCounting(Action onFinished)
	{
		StartCoroutine(Counting(onFinished));
	}

	IEnumerator Counting(Action onFinished)
	{
		// counting stays true for the whole countdown, about three scaled seconds showing 3, 2 and
		// 1, and is cleared just before onFinished runs.
		counting = true;
		counterText.gameObject.SetActive(true);
		for (int i = 3; i > 0; i--)
		{
			counterText.text = i.ToString();
			yield return new WaitForSeconds(1f);
		}
		counterText.gameObject.SetActive(false);
		counting = false;
		onFinished();
	}

	// one heart child of heartBits per life left
	public void UpdateLifes(bool hurt)
	{
		// With 5 heart children and LifeAmount 2, the first two stay visible and the other three
		// hide.
		for (int i = 0; i < heartBits.transform.childCount; i++)
		{
			heartBits.transform.GetChild(i).gameObject.SetActive(i < PlayerCarControl.LifeAmount);
		}
		if (hurt)
		{
			iTween.PunchScale(heartBits, new Vector3(0.3f, 0.3f, 0f), 0.5f);
		}
	}

	public void SetComboCount(int count)
	{
		// The label appears only from x2 up; counts 0 and 1 hide it.
		comboText.gameObject.SetActive(count > 1);
		comboText.text = "x" + count;
	}

	public void ShowFloatingText(Vector3 viewportPosition, int value, bool isScore)
	{
		ShowFloatingText(viewportPosition, value, isScore, Color.white);
	}

	// score points, or cash when isScore is false
	public void ShowFloatingText(Vector3 viewportPosition, int value, bool isScore, Color color)
	{
		// Converts the viewport point into the HUD camera's world space, keeping the template's z
		// so the copy keeps its depth.
		Vector3 position = interfaceCamera.ViewportToWorldPoint(viewportPosition);
		position.z = floatingText.transform.position.z;
		FloatingText text = Instantiate(floatingText, position, Quaternion.identity);
		// Each call makes a new copy of the template; a value of 50 shows "+50" as score and
		// "+50$" as cash.
		text.textMesh.text = "+" + value + (isScore ? "" : "$");
		text.SetColor(color);
		text.gameObject.SetActive(true);
	}

	public void ShowFloatingTextTimer(string seconds)
	{
		// The copy appears at the time label, and seconds is shown after a plus sign as given.
		FloatingText text = Instantiate(floatingText, timeText.transform.position, Quaternion.identity);
		text.textMesh.text = "+" + seconds;
		text.gameObject.SetActive(true);
	}
}
