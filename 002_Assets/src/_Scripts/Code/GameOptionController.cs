/*
 * Lets the player view and change steering and acceleration modes, and toggle lights and horn.
 * OnEnable loads translated labels and the stored mode indices from PlayerPrefs. The toggle
 * methods change only the in-memory indices and redraw the labels. OnDisable writes the indices
 * back and updates the player car, but only when they differ from the values read at enable.
 * Lights and horn are stored in PlayerPrefs as soon as they are toggled.
 */
using UnityEngine;

public class GameOptionController : MonoBehaviour
{
	public TextMesh textSteering;
	public TextMesh textAcceleration;
	public TextMesh textLight;
	public TextMesh textHorn;
    public TextMesh textLang;

    public Color colorOn;
    public Color colorOff;

    public GameObject colliderLock;

	/// <summary>
	/// OnEnable replaces these defaults with translated labels. Each array index equals the stored
	/// PlayerPrefs value.
	/// </summary>
	private string[] steeringMode = {"tilt","buttons","swipe"};
	private string[] accelerationMode = {"auto","manual"};

	/// <summary>
	/// This snapshot is taken in OnEnable and compared in OnDisable, so an unchanged screen writes
	/// nothing.
	/// </summary>
	private int startSteering = -1;
	private int currentSteering = -1;

	private int startAcceleration = -1;
	private int currentAcceleration = -1;


    void OnEnable()
	{
		steeringMode[0] = Translations.Get("button_settings_Steer_tilt");
		steeringMode[1] = Translations.Get("button_settings_Steer_buttons");
		steeringMode[2] = Translations.Get("button_settings_Steer_swipe");

		accelerationMode[0] = Translations.Get("button_settings_Acceleration_auto");
		accelerationMode[1] = Translations.Get("button_settings_Acceleration_manual");

		// The default is 0 when no key exists. The value indexes steeringMode directly, so it must
		// be 0 to 2.
		startSteering = PlayerPrefs.GetInt("steering",0);
		currentSteering = startSteering;

		startAcceleration = PlayerPrefs.GetInt("acceleration",0);
		currentAcceleration = startAcceleration;

		UpdatePane();
	}

	void OnDisable()
    {
        // Cycling steering three times returns it to its start value, so nothing is written and
        // the tutorial check is skipped.
        if (startSteering != currentSteering || startAcceleration != currentAcceleration)
        {
            PlayerPrefs.SetInt("steering",currentSteering);
            PlayerPrefs.SetInt("acceleration",currentAcceleration);

            // Index 0 means auto acceleration. For steering, only index 0 (tilt) enables
            // tiltSteering.
            GameController.instance.playerObj.autoAcceleration = (currentAcceleration == 0);

            if (currentSteering == 0)
               	GameController.instance.playerObj.tiltSteering = true;
           	else
            	GameController.instance.playerObj.tiltSteering = false;

            //tutorial
            if (TutorialController.ShowTutorial())
            {
					GameController.instance.playerObj.currentSpeed = 21f;
                GameInterface.instance.tutorialController.gameObject.SetActive(true);
                GameInterface.instance.tutorialController.StartTutorial();
            }
		}
	}

	void UpdatePane()
	{

		textSteering.text = steeringMode[currentSteering];
		textAcceleration.text = accelerationMode[currentAcceleration];
        textLang.text = LanguageController.GetCurrentLang();

        // Each redraw, including the one from OnEnable, schedules the lock to hide 0.1 s later.
        Invoke("HideColliderLock", 0.1f); 
	}

	void ToggleSteering()
	{
		// The index wraps from 2 back to 0, giving the order 0, 1, 2, 0.
		if (++currentSteering > 2)
			currentSteering = 0;

		UpdatePane();
	}

	void ToggleAcceleration()
	{
		if (++currentAcceleration > 1)
			currentAcceleration = 0;

		UpdatePane();
	}

	void ToggleLights()
	{
		// Lights default to 1 (on) when unset, so the first toggle turns them off. A stored value
		// other than 0 or 1 matches neither branch.
		if (PlayerPrefs.GetInt("lights",1) == 0)
		{
			PlayerPrefs.SetInt("lights",1);
			textLight.text = "ON";
			textLight.color = colorOn;
		}
		else if (PlayerPrefs.GetInt("lights",1) == 1)
		{
			PlayerPrefs.SetInt("lights",0);
			textLight.text = "OFF";
			textLight.color = colorOff;
		}

		
	}

	void ToggleHorn()
	{
		if (PlayerPrefs.GetInt("horn",1) == 0)
		{
			PlayerPrefs.SetInt("horn",1);
			textHorn.text = "ON";
			textHorn.color = colorOn;
		}
		else if (PlayerPrefs.GetInt("horn",1) == 1)
		{
			PlayerPrefs.SetInt("horn",0);
			textHorn.text = "OFF";
			textHorn.color = colorOff;
		}
	}

    public void ToggleLanguage()
    {
        GameInterface.instance.languagePopup.SetActive(true);
        // The lock stays active until HideColliderLock runs, which happens after the next
        // UpdatePane.
        colliderLock.SetActive(true);
    }

    public void HideColliderLock()
    {
        colliderLock.SetActive(false);
    }
}
