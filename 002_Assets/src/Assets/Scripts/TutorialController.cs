/*
 * Runs a step-by-step controls tutorial for a race, with the steps chosen by the saved
 * "acceleration" and "steering" preferences. StartTutorial checks that the current control pair
 * has no completion flag yet, freezes turning, disables input and sets tutorialMode to showHint.
 * Update then drives a small state machine. In showHint it calls the Show method for the step at
 * hintIndex, which highlights one control and switches to wait. In wait it polls the matching Wait
 * method, which moves hintIndex on when the player gives input or calls EndTutorial. EndTutorial
 * restores input and, when the tutorial was finished, saves the pair's flag and starts the game.
 */
using UnityEngine;
using System.Collections;
public class TutorialController : MonoBehaviour
{
	public GameObject throttleButton;
	public GameObject brakeButton;
	public GameObject leftArrowButton;
	public GameObject rightArrowButton;
	public GameObject bigButtonBrakeLeft;
	public GameObject bigButtonBrakeRight;
	public GameObject finger;
	public GameObject tiltHint;
	public GameObject hint;
	public GameObject secondHint;
	public GameObject tutorialInformation;
	public GameObject tutorialInfoBottomText;
	public TextMesh tutorialText;
	public TextMesh secondTutorialText;
	public TextMesh tutorialInfoTopText;

	/// <summary>
	/// Whether the player had auto-acceleration (acceleration preference 0) before StartTutorial
	/// switched it off; EndTutorial restores this value.
	/// </summary>
	private bool wasAutoAccelerating = true;
	public static bool tutorialOn;
	/// <summary>
	/// Added to a highlighted control's position so the hint sits above the control's top edge and
	/// is shifted sideways; each Show method picks the sign of the x shift.
	/// </summary>
	private float hintOffsetY = 100f;
	private float hintOffsetX = 50f;

	/// <summary>
	/// Current stage of the state machine that Update runs.
	/// </summary>
	private TutorialMode tutorialMode;
	/// <summary>
	/// Current step; its meaning depends on accelerationMode, as laid out in Update.
	/// </summary>
	private int hintIndex;

	/// <summary>
	/// Copy of the "acceleration" preference taken in StartTutorial; 1 selects the sequence that
	/// starts with the throttle, and any other value the sequence that starts with a brake.
	/// </summary>
	private int accelerationMode;

	/// <summary>
	/// Copy of "steering": 0 leads to ShowTilt, 1 to the left and right arrow steps, 2 to
	/// ShowSwipe.
	/// </summary>
	private int steeringMode;

	/// <summary>
	/// While false, Update does nothing; ShowTutorial sets it true unless it is showing the
	/// controls-selection panel on the first race.
	/// </summary>
	public static bool steeringChosen = false;

	void Awake()
	{
		// Static fields keep their value across scene loads, so each new controller starts from
		// false.
		steeringChosen = false;
	}

	public enum TutorialMode
	{
		/// <summary>
		/// Idle, or a Show coroutine has not yet finished.
		/// </summary>
		none,
		/// <summary>
		/// Update shows the step at hintIndex on its next frame.
		/// </summary>
		showHint,
		/// <summary>
		/// Update polls for the input that completes the current step.
		/// </summary>
		wait,
	}

	void OnDestroy()
	{
		// Destroyed mid-tutorial: input is restored without saving the completion flag or starting
		// the game.
		if (tutorialOn)
		{
			EndTutorial(false);
		}
	}

	/// <summary>
	/// Returns true when the current acceleration/steering pair has no completion flag yet; for
	/// example, acceleration 1 with steering 2 returns true while tutorialNormalSwipe is 0. Pairs
	/// outside 0..1 and 0..2 fall through to false. It also sets steeringChosen. When it returns
	/// false outside daily races, it readies the game and unblocks turning itself.
	/// </summary>
	public static bool ShowTutorial()
	{
		if (Global.playModeType == Global.PlayModeType.daily_race)
		{
			return false;
		}
		// On the first race, before any choice, the controls panel is opened and steeringChosen
		// stays false, so Update stays idle.
		if (Global.RacesPlayed == 1 && !steeringChosen)
		{
			steeringChosen = false;
			GameInterface.instance.paneControllsSelect.SetActive(true);
		}
		else
		{
			steeringChosen = true;
		}

		int acceleration = PlayerPrefs.GetInt("acceleration", 0);
		int steering = PlayerPrefs.GetInt("steering", 0);

		if (acceleration == 0 && steering == 0 && PlayerPrefs.GetInt("tutorialAutoTilt", 0) == 0)
		{
			return true;
		}
		if (acceleration == 0 && steering == 1 && PlayerPrefs.GetInt("tutorialAutoButtons", 0) == 0)
		{
			return true;
		}

		if (acceleration == 0 && steering == 2 && PlayerPrefs.GetInt("tutorialAutoSwipe", 0) == 0)
		{
			return true;
		}
		if (acceleration == 1 && steering == 0 && PlayerPrefs.GetInt("tutorialNormalTilt", 0) == 0)
		{
			return true;
		}
		if (acceleration == 1 && steering == 1 && PlayerPrefs.GetInt("tutorialNormalButtons", 0) == 0)
		{
			return true;
		}

		if (acceleration == 1 && steering == 2 && PlayerPrefs.GetInt("tutorialNormalSwipe", 0) == 0)
		{
			return true;
		}
		// No tutorial is due, so the game is released here instead of by EndTutorial.
		GameController.instance.gameReady = true;
		GameController.instance.blockTurning = false;
		return false;
	}

	/// <summary>
	/// Same test as ShowTutorial, but without touching steeringChosen, the panel or the
	/// GameController.
	/// </summary>
	public static bool ShouldTutorialBeActive()
	{
		if (Global.playModeType == Global.PlayModeType.daily_race)
		{
			return false;
		}

		int acceleration = PlayerPrefs.GetInt("acceleration", 0);
		int steering = PlayerPrefs.GetInt("steering", 0);

		if (acceleration == 0 && steering == 0 && PlayerPrefs.GetInt("tutorialAutoTilt", 0) == 0)
		{
			return true;
		}
		if (acceleration == 0 && steering == 1 && PlayerPrefs.GetInt("tutorialAutoButtons", 0) == 0)
		{
			return true;
		}

		if (acceleration == 0 && steering == 2 && PlayerPrefs.GetInt("tutorialAutoSwipe", 0) == 0)
		{
			return true;
		}
		if (acceleration == 1 && steering == 0 && PlayerPrefs.GetInt("tutorialNormalTilt", 0) == 0)
		{
			return true;
		}
		if (acceleration == 1 && steering == 1 && PlayerPrefs.GetInt("tutorialNormalButtons", 0) == 0)
		{
			return true;
		}

		if (acceleration == 1 && steering == 2 && PlayerPrefs.GetInt("tutorialNormalSwipe", 0) == 0)
		{
			return true;
		}

		return false;
	}

	public void StartTutorial()
	{
		Adunion4Unity.Instance.LogPlusPlusPlus("TutorialController.StartTutorial");
		if (Global.playModeType == Global.PlayModeType.daily_race)
		{
			return;
		}
		// These flags are set before the ShowTutorial check and stay set when it returns false.
		Multiplayer.tutorialOn = true;
		Multiplayer.pause = true;
		if (!ShowTutorial())
		{
			return;
		}

		GameController.instance.gameReady = false;
		hintIndex = 0;
		accelerationMode = PlayerPrefs.GetInt("acceleration", 0);
		// Only acceleration 0 counts as auto; auto-acceleration is then off for the whole
		// tutorial.
		wasAutoAccelerating = accelerationMode == 0;
		GameController.instance.playerObj.autoAcceleration = false;
		steeringMode = PlayerPrefs.GetInt("steering", 0);
		// Tutorial buttons are fully opaque during the tutorial; a finished EndTutorial dims them
		// to half.
		SetAlpha(1);
		// All input starts disabled; each Show step re-enables only the control it teaches.
		EnableButtons(false);

		// Turning is zeroed and blocked until Update reaches the steering step, which clears
		// blockTurning on every frame it waits.
		GameController.instance.playerObj.turnValue = 0f;
		GameController.instance.blockTurning = true;
		tutorialOn = true;
		tutorialMode = TutorialMode.showHint;
	}

	/// <summary>
	/// Polls once per frame until the interface reports ready, then turns the tutorial on at its
	/// current step.
	/// </summary>
	IEnumerator WaitForInterface()
	{
		while (!GameInterface.instance.isInterfaceReady)
		{
			yield return null;
		}
		TutorialController.tutorialOn = true;
		tutorialMode = TutorialMode.showHint;
	}

	/// <summary>
	/// Toggles the colliders on the interface's controls and the swipe controller, and does nothing
	/// if there is no GameInterface. When enabling, it also stops any Pulsing on this component's
	/// own button objects, which are separate references from the GameInterface ones.
	/// </summary>
	public void EnableButtons(bool value)
	{
		
		if (GameInterface.instance == null)
		{
			return;
		}

		Adunion4Unity.Instance.HiddenVideoIcon();

		GameInterface.instance.throttleButton.GetComponent<BoxCollider>().enabled = value;
		GameInterface.instance.brakeButton.GetComponent<BoxCollider>().enabled = value;
		GameInterface.instance.bigBrakeButton.GetComponent<BoxCollider>().enabled = value;
		GameInterface.instance.leftArrow.GetComponent<BoxCollider>().enabled = value;
		GameInterface.instance.rightArrow.GetComponent<BoxCollider>().enabled = value;
		GameInterface.instance.swipe.GetComponent<SwipeController>().enable = value;

		if (value)
		{
			if (throttleButton.GetComponent<Pulsing>() != null)
			{
				throttleButton.GetComponent<Pulsing>().enabled = false;
			}
			if (brakeButton.GetComponent<Pulsing>() != null)
			{
				brakeButton.GetComponent<Pulsing>().enabled = false;
			}
			if (bigButtonBrakeRight.GetComponent<Pulsing>() != null)
			{
				bigButtonBrakeRight.GetComponent<Pulsing>().enabled = false;
			}
			if (leftArrowButton.GetComponent<Pulsing>() != null)
			{
				leftArrowButton.GetComponent<Pulsing>().enabled = false;
			}
			if (rightArrowButton.GetComponent<Pulsing>() != null)
			{
				rightArrowButton.GetComponent<Pulsing>().enabled = false;
			}
		}
	}

	/// <summary>
	/// Throttle and brake are tinted through their SpriteRenderer, the arrows through their
	/// renderer's material colour; only alpha changes.
	/// </summary>
	private void SetAlpha(float alpha)
	{
		Color c = throttleButton.GetComponent<SpriteRenderer>().color;
		c.a = alpha;
		throttleButton.GetComponent<SpriteRenderer>().color = c;
		c = brakeButton.GetComponent<SpriteRenderer>().color;
		c.a = alpha;
		brakeButton.GetComponent<SpriteRenderer>().color = c;
		c = leftArrowButton.GetComponent<Renderer>().material.color;
		c.a = alpha;
		leftArrowButton.GetComponent<Renderer>().material.color = c;
		c = rightArrowButton.GetComponent<Renderer>().material.color;
		c.a = alpha;
		rightArrowButton.GetComponent<Renderer>().material.color = c;
	}

	/// <summary>
	/// Always hides every hint object, clears both tutorialOn flags and re-enables input. With
	/// finished false it stops there. Otherwise it dims the buttons, starts the game, saves the
	/// flag for the pair read in StartTutorial so ShowTutorial skips that pair next time, and
	/// restores acceleration, start position and turning.
	/// </summary>
	public void EndTutorial(bool finished = true)
	{
		Multiplayer.tutorialOn = false;
		hint.SetActive(false);
		secondHint.SetActive(false);
		tiltHint.SetActive(false);
		secondHint.SetActive(false);
		bigButtonBrakeLeft.SetActive(false);
		bigButtonBrakeRight.SetActive(false);
		finger.SetActive(false);
		tutorialInformation.SetActive(false);
		tutorialInfoBottomText.SetActive(false);
		tutorialOn = false;
		tutorialMode = TutorialMode.none;
		EnableButtons(true);

		if (!finished)
		{
			return;
		}

		SetAlpha(0.5f);
		if (GameController.instance != null)
		{
			GameController.instance.StartGame();
		}

		if (accelerationMode == 0 && steeringMode == 0)
		{
			PlayerPrefs.SetInt("tutorialAutoTilt", 1);
		}
		else if (accelerationMode == 0 && steeringMode == 1)
		{
			PlayerPrefs.SetInt("tutorialAutoButtons", 1);
		}
		else if (accelerationMode == 0 && steeringMode == 2)
		{
			PlayerPrefs.SetInt("tutorialAutoSwipe", 1);
		}
		else if (accelerationMode == 1 && steeringMode == 0)
		{
			PlayerPrefs.SetInt("tutorialNormalTilt", 1);
		}
		else if (accelerationMode == 1 && steeringMode == 1)
		{
			PlayerPrefs.SetInt("tutorialNormalButtons", 1);
		}
		else if (accelerationMode == 1 && steeringMode == 2)
		{
			PlayerPrefs.SetInt("tutorialNormalSwipe", 1);
		}

		GameController.instance.playerObj.autoAcceleration = wasAutoAccelerating;
		GameController.instance.SetStartPosition();
		GameController.instance.blockTurning = false;
	}

	private void ShowAcceleration()
	{
		StartCoroutine("ShowingAcceleration");
	}

	IEnumerator ShowingAcceleration()
	{
		// Waits one frame before touching the interface.
		yield return null;
		GameInterface.instance.throttleButton.GetComponent<BoxCollider>().enabled = true;
		// Reuses an existing Pulsing or adds one, so repeated steps don't stack components.
		Pulsing pulsing = ((throttleButton.GetComponent<Pulsing>() != null) ? throttleButton.GetComponent<Pulsing>() : throttleButton.gameObject.AddComponent<Pulsing>());
		pulsing.enabled = true;
		pulsing.sizeMultiplier = 1.5f;
		Vector3 hintPosition = throttleButton.transform.position;
		// The hint sits left of the button and above its top: a button at (300, 200) with bounds
		// height 80 puts the hint at (250, 340).
		hintPosition.x -= hintOffsetX;
		hintPosition.y += (throttleButton.GetComponent<Renderer>().bounds.size.y / 2f + hintOffsetY);
		hint.transform.position = hintPosition;
		tutorialText.text = Translations.Get("tutorial_acc");
		tutorialMode = TutorialMode.wait;
	}

	private void WaitAcceleration()
	{
		if (GameInterface.instance.throttleButton.isPressed)
		{
			hintIndex++;
			// Scale is reset to Pulsing.minSize so the button doesn't stay at whatever size the
			// pulse had reached.
			throttleButton.transform.localScale = throttleButton.GetComponent<Pulsing>().minSize;
			throttleButton.gameObject.GetComponent<Pulsing>().enabled = false;
			tutorialInformation.SetActive(false);
			tutorialMode = TutorialMode.showHint;
		}
	}

	private void ShowBrake()
	{
		StartCoroutine("ShowingBrake");
	}

	IEnumerator ShowingBrake()
	{
		// Unlike the other steps, this waits until the interface is ready rather than a single
		// frame.
		while (!GameInterface.instance.isInterfaceReady)
		{
			yield return null;
		}
		GameInterface.instance.brakeButton.GetComponent<BoxCollider>().enabled = true;
		Pulsing pulsing = ((brakeButton.GetComponent<Pulsing>() != null) ? brakeButton.GetComponent<Pulsing>() : brakeButton.gameObject.AddComponent<Pulsing>());
		pulsing.enabled = true;
		pulsing.sizeMultiplier = 1.5f;
		Vector3 hintPosition = brakeButton.transform.position;
		hintPosition.y += (brakeButton.GetComponent<Renderer>().bounds.size.y / 2f + hintOffsetY);
		// The brake hint shifts right, the opposite way from the throttle hint.
		hintPosition.x += hintOffsetX;
		hint.transform.position = hintPosition;
		tutorialText.text = Translations.Get("tutorial_slowDown");
		tutorialMode = TutorialMode.wait;
	}

	private void WaitBrake()
	{
		if (GameInterface.instance.brakeButton.isPressed)
		{
			hintIndex++;
			brakeButton.transform.localScale = brakeButton.GetComponent<Pulsing>().minSize;
			brakeButton.gameObject.GetComponent<Pulsing>().enabled = false;
			tutorialMode = TutorialMode.showHint;
		}
	}

	private void ShowBigBrake()
	{
		StartCoroutine("ShowingBigBrake");
	}

	IEnumerator ShowingBigBrake()
	{
		yield return null;
		GameInterface.instance.bigBrakeButton.GetComponent<BoxCollider>().enabled = true;
		// The big brake highlights are shown only during this step and hidden by WaitBigBrake and
		// EndTutorial.
		bigButtonBrakeRight.SetActive(true);
		Pulsing pulsing = ((bigButtonBrakeRight.GetComponent<Pulsing>() != null) ? bigButtonBrakeRight.GetComponent<Pulsing>() : bigButtonBrakeRight.AddComponent<Pulsing>());
		pulsing.enabled = true;
		pulsing.sizeMultiplier = 1.5f;
		Vector3 hintPosition = bigButtonBrakeRight.transform.position;
		hintPosition.y += (bigButtonBrakeRight.GetComponent<Renderer>().bounds.size.y / 2f + hintOffsetY);
		hint.transform.position = hintPosition;
		tutorialText.text = Translations.Get("tutorial_slowDown");
		// With any steering other than swipe, a second big-brake highlight and hint also appear on
		// the left.
		if (steeringMode != 2)
		{
			secondHint.SetActive(true);
			bigButtonBrakeLeft.SetActive(true);
			pulsing = ((bigButtonBrakeLeft.GetComponent<Pulsing>() != null) ? bigButtonBrakeLeft.GetComponent<Pulsing>() : bigButtonBrakeLeft.AddComponent<Pulsing>());
			pulsing.enabled = true;
			pulsing.sizeMultiplier = 1.5f;
			Vector3 secondHintPosition = bigButtonBrakeLeft.transform.position;
			secondHintPosition.y += (bigButtonBrakeLeft.GetComponent<Renderer>().bounds.size.y / 2f + hintOffsetY);
			secondHint.transform.position = secondHintPosition;
			secondTutorialText.text = Translations.Get("tutorial_slowDown");
		}
		tutorialMode = TutorialMode.wait;
	}

	private void WaitBigBrake()
	{
		if (GameInterface.instance.bigBrakeButton.isPressed)
		{
			hintIndex++;
			// Unlike the pulsing buttons, the big brake highlights are hidden rather than
			// rescaled.
			bigButtonBrakeLeft.SetActive(false);
			bigButtonBrakeRight.SetActive(false);
			tutorialInformation.SetActive(false);
			secondHint.SetActive(false);
			tutorialMode = TutorialMode.showHint;
		}
	}

	private void ShowTilt()
	{
		// The shared text hint that Update just activated is hidden; tilt uses its own tiltHint
		// object.
		tutorialInformation.SetActive(false);
		hint.SetActive(false);
		tiltHint.SetActive(true);
		tutorialMode = TutorialMode.wait;
	}

	private void WaitTilt()
	{
		// Tilting past 0.25 either way ends the tutorial directly, since tilt has no further step.
		if (Mathf.Abs(GameController.instance.playerObj.turnValue) > 0.25f)
		{
			EndTutorial();
		}
	}

	private void ShowSwipe()
	{
		StartCoroutine("ShowingSwipe");
	}

	IEnumerator ShowingSwipe()
	{
		yield return null;
		GameInterface.instance.swipe.GetComponent<SwipeController>().enable = true;
		tutorialInformation.SetActive(false);
		// The hint goes 150 units above the swipe area and the finger 124 below it, keeping the
		// finger's own z.
		Vector3 hintPosition = GameInterface.instance.swipe.transform.position;
		hintPosition.y += 150f;
		hint.transform.position = hintPosition;
		tutorialText.text = Translations.Get("tutorial_swipe");
		Vector3 fingerPosition = GameInterface.instance.swipe.transform.position;
		fingerPosition.y -= 124f;
		fingerPosition.z = finger.transform.position.z;
		finger.transform.position = fingerPosition;
		finger.SetActive(true);
		tutorialMode = TutorialMode.wait;
	}

	private void WaitSwipe()
	{
		// Swipe ends the tutorial at a smaller turn than tilt: 0.15 instead of 0.25.
		if (Mathf.Abs(GameController.instance.playerObj.turnValue) > 0.15f)
		{
			EndTutorial();
		}
	}

	private void ShowLeftButton()
	{
		GameInterface.instance.leftArrow.GetComponent<BoxCollider>().enabled = true;
		tutorialInformation.SetActive(false);
		Pulsing pulsing = ((leftArrowButton.GetComponent<Pulsing>() != null) ? leftArrowButton.GetComponent<Pulsing>() : leftArrowButton.gameObject.AddComponent<Pulsing>());
		pulsing.enabled = true;
		// The arrows pulse at 2x, the other buttons at 1.5x.
		pulsing.sizeMultiplier = 2f;
		Vector3 hintPosition = leftArrowButton.transform.position;
		hintPosition.y += (leftArrowButton.GetComponent<Renderer>().bounds.size.y / 2f + hintOffsetY);
		hintPosition.x += hintOffsetX;
		hint.transform.position = hintPosition;
		tutorialText.text = Translations.Get("tutorial_turnLeft");
		tutorialMode = TutorialMode.wait;
	}

	private void WaitLeftButton()
	{
		// Reads TurnButton.buttonPressed on the arrow rather than an isPressed field as throttle
		// and brake do.
		if (GameInterface.instance.leftArrow.GetComponent<TurnButton>().buttonPressed)
		{
			// Advancing hintIndex leads Update to the right-arrow step.
			hintIndex++;
			leftArrowButton.transform.localScale = leftArrowButton.GetComponent<Pulsing>().minSize;
			leftArrowButton.GetComponent<Pulsing>().enabled = false;
			tutorialMode = TutorialMode.showHint;
		}
	}

	private void ShowRightButton()
	{
		GameInterface.instance.rightArrow.GetComponent<BoxCollider>().enabled = true;
		Pulsing pulsing = ((rightArrowButton.GetComponent<Pulsing>() != null) ? rightArrowButton.GetComponent<Pulsing>() : rightArrowButton.gameObject.AddComponent<Pulsing>());
		pulsing.enabled = true;
		pulsing.sizeMultiplier = 2f;
		Vector3 hintPosition = rightArrowButton.transform.position;
		hintPosition.y += (rightArrowButton.GetComponent<Renderer>().bounds.size.y / 2f + hintOffsetY);
		hintPosition.x -= hintOffsetX;
		hint.transform.position = hintPosition;
		tutorialText.text = Translations.Get("tutorial_turnRight");
		tutorialMode = TutorialMode.wait;
	}

	private void WaitRightButton()
	{
		if (GameInterface.instance.rightArrow.GetComponent<TurnButton>().buttonPressed)
		{
			rightArrowButton.transform.localScale = rightArrowButton.GetComponent<Pulsing>().minSize;
			rightArrowButton.GetComponent<Pulsing>().enabled = false;
			// The right arrow is the last step for button steering.
			EndTutorial();
		}
	}

	private void Update()
	{
		// The state machine doesn't advance while paused, before controls are chosen, or in daily
		// races.
		if (GameController.instance.isPaused)
		{
			return;
		}
		if (!steeringChosen)
		{
			return;
		}
		if (Global.playModeType == Global.PlayModeType.daily_race)
		{
			return;
		}
		if (tutorialMode == TutorialMode.showHint)
		{
			hint.SetActive(true);
			// Cleared before calling a Show method so the step starts only once; the Show method
			// or its coroutine later sets wait.
			tutorialMode = TutorialMode.none;
			// With acceleration 1 the steps are throttle (0), brake (1), steering (2), right arrow
			// (3). Any other value skips the throttle: brake, or big brake for button steering
			// (0), then steering (1), then right arrow (2).
			if (accelerationMode == 1)
			{
				if (hintIndex == 0)
				{
					ShowAcceleration();
				}
				else if (hintIndex == 1)
				{
					ShowBrake();
				}
				else if (hintIndex == 2)
				{
					if (steeringMode == 0)
					{
						ShowTilt();
					}
					else if (steeringMode == 1)
					{
						ShowLeftButton();
					}
					else if (steeringMode == 2)
					{
						ShowSwipe();
					}
				}
				else if (hintIndex == 3)
				{
					ShowRightButton();
				}
			}
			else if (hintIndex == 0)
			{
				if (steeringMode == 1)
				{
					ShowBigBrake();
				}
				else
				{
					ShowBrake();
				}
			}
			else if (hintIndex == 1)
			{
				if (steeringMode == 0)
				{
					ShowTilt();
				}
				else if (steeringMode == 1)
				{
					ShowLeftButton();
				}
				else if (steeringMode == 2)
				{
					ShowSwipe();
				}
			}
			else if (hintIndex == 2)
			{
				ShowRightButton();
			}
		}
		else if (tutorialMode == TutorialMode.wait)
		{
			if (accelerationMode == 1)
			{
				if (hintIndex == 0)
				{
					WaitAcceleration();
				}
				else if (hintIndex == 1)
				{
					WaitBrake();
				}
				else if (hintIndex == 2)
				{
					// Turning is unblocked during the steering step so the player's input can
					// change turnValue.
					GameController.instance.blockTurning = false;
					if (steeringMode == 0)
					{
						WaitTilt();
					}
					else if (steeringMode == 1)
					{
						WaitLeftButton();
					}
					else if (steeringMode == 2)
					{
						WaitSwipe();
					}
				}
				else if (hintIndex == 3)
				{
					WaitRightButton();
				}
			}
			else if (hintIndex == 0)
			{
				if (steeringMode == 1)
				{
					WaitBigBrake();
				}
				else
				{
					WaitBrake();
				}
			}
			else if (hintIndex == 1)
			{
				GameController.instance.blockTurning = false;
				if (steeringMode == 0)
				{
					WaitTilt();
				}
				else if (steeringMode == 1)
				{
					WaitLeftButton();
				}
				else if (steeringMode == 2)
				{
					WaitSwipe();
				}
			}
			else if (hintIndex == 2)
			{
				WaitRightButton();
			}
		}
	}
}
