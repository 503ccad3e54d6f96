/*
 * Runs a first-session menu tutorial by showing guide hands and polling menu state each frame,
 * with its step kept in the PlayerPrefs key "MenuTutorialProgress": 0 runs the first part, 1 runs
 * the second, and 2 skips both. Start launches WaitForLoadingToEnd only when "sessionsCount" is
 * exactly 1. On any other count it sets the step to 2, allows the rater and may offer the starter
 * gift. Both coroutines wait for Global.loaderDone before they touch MenuController.
 * ForceTutorialEnd finishes the tutorial early from the second part or from outside.
 */
using UnityEngine;

public class MenuTutorialControler : MonoBehaviour {

	[SerializeField]
	private StarterGiftController starterGiftPopup;

	[SerializeField]
	private GameObject handPlayMenu;

	[SerializeField]
	private GameObject handGarage;

	[SerializeField]
	private GameObject stageMenuContent;

	Animation contentAnimation;

	[SerializeField]
	private StageController pinStage0;

	[SerializeField]
	private StageMenu stageSidePanels;

	[SerializeField]
	private GameObject XSidePanels;

	[SerializeField]
	private GameObject blendSelectStageUI;

	[SerializeField]
	private GameObject handStageMode;

	[SerializeField]
	private GameObject handPlay;

	[SerializeField]
	private GameObject privacyPolicy;

	[SerializeField]
	private GameObject handGarageSpeed;

	[SerializeField]
	private GameObject buyPopup;

	[SerializeField]
	private GameObject handGarageSpeedBuy;

	private void Awake()
	{
		// With progress 1 in the first session, the Global flags make the garage come before stage
		// selection.
		int tutorialProgress = PlayerPrefs.GetInt("MenuTutorialProgress", 0);

		if ((tutorialProgress == 1) && (PlayerPrefs.GetInt ("sessionsCount") == 1)) 
		{
			Global.garageFirst = true;
			Global.StageSelectFirst = false;
		}
	}
	
	private void Start()
	{
		// A missing "sessionsCount" key reads as 0, which takes the else branch.
		if (PlayerPrefs.GetInt ("sessionsCount") == 1) 
		{
			StartCoroutine(WaitForLoadingToEnd());
		}
		else
		{
			PlayerPrefs.SetInt("MenuTutorialProgress", 2);
			Global.canShowRater = true;
			StartCoroutine(TryShowLangPopup());
			// The starter gift is offered without an ad unless KIllSwitch.starterGift equals 2.
			if (KIllSwitch.starterGift != 2)
			{
				starterGiftPopup.TryGetWithoutAd();
			}
		}
	}

	System.Collections.IEnumerator TryShowLangPopup()
	{
		while (!Global.loaderDone)
		{
			yield return null;
		}

		// The language popup opens whenever the stored "lang" string is empty or missing.
		if (PlayerPrefs.GetString("lang", string.Empty) == string.Empty) 
		{
			MenuController.instance.popupLangTut.SetActive(true);
		}

		yield return null;
	}
	
	private System.Collections.IEnumerator WaitForLoadingToEnd()
	{
		while (!Global.loaderDone) 
		{
			yield return null;
		}

		int tutorialProgress = PlayerPrefs.GetInt("MenuTutorialProgress", 0);

		if (PlayerPrefs.GetString("lang", string.Empty) == string.Empty) 
		{
			MenuController.instance.popupLangTut.SetActive(true);
		}

		// The first part waits in turn for the main menu pane, the garage pane, the stage content
		// becoming active, its animation ending, and story mode. Only after all of these does it
		// save progress 1.
		if (tutorialProgress == 0)
		{
			Global.menuTutorialRunning = true;
			
			//Main menu
			while (MenuController.instance.PaneCurrent != MenuController.instance.paneMainMenu)
			{
				yield return null;
			}
			
			handPlayMenu.SetActive(true);
			handGarage.SetActive(true);
			
			//Garage
			while (MenuController.instance.PaneCurrent != MenuController.instance.paneGarage)
			{
				yield return null;
			}
			
			handPlayMenu.SetActive(false);
			
			contentAnimation = stageMenuContent.GetComponent<Animation>();
			contentAnimation.enabled = true;
			// Sampling the clip at time 0 sets the content to the first-frame pose before it
			// becomes visible and before Play runs.
			contentAnimation.clip.SampleAnimation(contentAnimation.gameObject, 0.0f);

			StageController.s_currentStageID = -1;
			
			while (!stageMenuContent.activeInHierarchy)
			{
				yield return null;
			}
			
			blendSelectStageUI.SetActive(true);

			contentAnimation.Play();

			// Polling starts only after this wait, so the loop ends no sooner than one second
			// after Play.
			yield return new WaitForSeconds(1.0f);

			while (contentAnimation.isPlaying)
			{
				yield return null;
			}

			XSidePanels.SetActive(false);

			stageSidePanels.SelectCashMode();

			handStageMode.SetActive(true);

			pinStage0.SelectStage(false);

			// The code waits here until Global.isStoryMode turns true.
			while (!Global.isStoryMode)
			{
				yield return null;
			}

			handStageMode.SetActive(false);

			handPlay.SetActive(true);

			privacyPolicy.SetActive(true);

			PlayerPrefs.SetInt("MenuTutorialProgress", 1);
		}
		else if (tutorialProgress == 1) 
		{
			if (KIllSwitch.starterGift != 2) 
			{
				starterGiftPopup.Show ();
			}

			// This loop also passes at once when the gift was not shown and its popup is inactive.
			while (starterGiftPopup.gameObject.activeSelf) 
			{
				yield return null;
			}

			Global.menuTutorialRunning = true;

			// A pending or visible level-up window ends the tutorial at once, and no hands are
			// shown.
			if (PlayerLevelManager.Instance.ShouldShowLevelUpWindow || MenuController.instance.playerLevelWindow.isShown) 
			{
				ForceTutorialEnd();
				yield break;
			}

			Global.garageFirst = true;

			//Garage More speed
			if (CarsData.carsInfo [0].speed < InGameTSVManager.instance.GetSpeedUpgradesCount(0)) 
			{
				handGarageSpeed.SetActive (true);

				while (!buyPopup.activeInHierarchy) 
				{
					yield return null;
				}

				handGarageSpeed.SetActive (false);

				handGarageSpeedBuy.SetActive (true);
				
				while (buyPopup.activeInHierarchy) 
				{
					yield return null;
				}

				handGarageSpeedBuy.SetActive (false);
			}

			PlayerPrefs.SetInt("MenuTutorialProgress", 2);

			Global.canShowRater = true;

			Global.menuTutorialRunning = false;
		}
	}

	/// <summary>
	/// Hides both garage speed hands and applies the same finishing steps as the end of the second
	/// part: progress 2, rater allowed, tutorial no longer running.
	/// </summary>
	public void ForceTutorialEnd()
	{
		handGarageSpeed.SetActive (false);

		handGarageSpeedBuy.SetActive (false);

		PlayerPrefs.SetInt("MenuTutorialProgress", 2);
			
		Global.canShowRater = true;
			
		Global.menuTutorialRunning = false;
	}
}
