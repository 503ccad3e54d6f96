/*
 * Drives the settings pane. OnEnable subscribes Refresh to MenuController.RefreshEvent and reads
 * the saved steering and acceleration indices. The toggles cycle these indices, and UpdatePane
 * translates the labels and redraws them. OnDisable unsubscribes and writes both indices only if
 * either one changed. The sign-in button and blendaFake are kept in step with the GPS login state
 * on every frame.
 */
using UnityEngine;

public class OptionsController : MonoBehaviour {

	/// <summary>
	/// This array is static and public, so its entries are overwritten with translated text for
	/// every reader once any instance enables or redraws.
	/// </summary>
	public static string[] steeringMode = new string[3] { "tilt", "buttons", "swipe" };

	private readonly string[] accelerationMode = new string[2] { "auto", "manual" };
	
	public TextMesh textSteering;
	public TextMesh textAcceleration;
	public TextMesh textLeaderBoards;
	public TextMesh lang;

	public GameObject colliderLock;

	[SerializeField]
	private GameObject signInBtn;
	
	[SerializeField]
	private GameObject blendaFake;

	void Update()
	{
		signInBtn.SetActive(!GPSManager.instance.IsLoggedIn());
		blendaFake.SetActive(!GPSManager.instance.IsLoggedIn());
	}

	/// <summary>
	/// Each of these four fields stays -1 until OnEnable loads the saved value.
	/// </summary>
	private int startSteering = -1;

	private int currentSteering = -1;

	private int startAcceleration = -1;

	private int currentAcceleration = -1;

	void OnEnable()
	{
		MenuController.instance.RefreshEvent += Refresh;

		// translate modes
		steeringMode[0] = Translations.Get ("button_settings_Steer_tilt");
		steeringMode[1] = Translations.Get ("button_settings_Steer_buttons");
		steeringMode[2] = Translations.Get ("button_settings_Steer_swipe");
		
		accelerationMode[0] = Translations.Get ("button_settings_Acceleration_auto");
		accelerationMode[1] = Translations.Get ("button_settings_Acceleration_manual");

		signInBtn.SetActive(!GPSManager.instance.IsLoggedIn());
		blendaFake.SetActive(!GPSManager.instance.IsLoggedIn());

		// UpdatePane uses these values directly as indices, so a stored steering value must be 0–2
		// and an acceleration value 0–1.
		startSteering = PlayerPrefs.GetInt("steering", 0);
		currentSteering = startSteering;

		startAcceleration = PlayerPrefs.GetInt("acceleration", 0);
		currentAcceleration = startAcceleration;
		
		UpdatePane();
	}
	
	void OnDisable()
	{
		MenuController.instance.RefreshEvent -= Refresh;

		// A full cycle writes nothing: steering 0→1→2→0 ends equal to its start value.
		if ((startSteering != currentSteering) || (startAcceleration != currentAcceleration))
		{
			PlayerPrefs.SetInt("steering", currentSteering);
			PlayerPrefs.SetInt("acceleration", currentAcceleration);
		}
	}
	
	void UpdatePane()
	{
		// translate modes
		steeringMode[0] = Translations.Get ("button_settings_Steer_tilt");
		steeringMode[1] = Translations.Get ("button_settings_Steer_buttons");
		steeringMode[2] = Translations.Get ("button_settings_Steer_swipe");
		
		accelerationMode[0] = Translations.Get ("button_settings_Acceleration_auto");
		accelerationMode[1] = Translations.Get ("button_settings_Acceleration_manual");

		textSteering.text = steeringMode[currentSteering];

		signInBtn.SetActive(!GPSManager.instance.IsLoggedIn());
		blendaFake.SetActive(!GPSManager.instance.IsLoggedIn());


		textAcceleration.text = accelerationMode[currentAcceleration];

		lang.text = LanguageController.GetCurrentLang ();

		// This schedules HideColliderLock 0.1 s later, so the lock that ToggleLanguage raises
		// drops soon after the next redraw, for example one triggered by Refresh.
		Invoke ("HideColliderLock", 0.1f);
	}
	
	private void ToggleSteering()
	{
		// Pre-increment, then wrap: 2 becomes 3, which resets to 0.
		if (++currentSteering > 2)
		{
			currentSteering = 0;
		}
		
		UpdatePane();
	}
	
	private void ToggleAcceleration()
	{
		if (++currentAcceleration > 1)
		{
			currentAcceleration = 0;
		}
		
		UpdatePane();
	}
	
	private void LogToLeaderBoards()
	{
		GPSManager.instance.LogIn(false);
		GPSManager.instance.OpenLeaderboards(GPSManager.LeaderboardType.OneWay);
	}

	/// <summary>
	/// colliderLock stays active until a later UpdatePane call schedules HideColliderLock.
	/// </summary>
	public void ToggleLanguage()
	{
		MenuController.instance.OpenLanguage ();
		colliderLock.SetActive (true);
	}

	public void Refresh()
	{
		UpdatePane();
	}

	public void HideColliderLock()
	{
		colliderLock.SetActive (false);
	}


}
