/*
 * Drives the main-menu scene: it shows and hides UI panes, routes the hardware back key, runs
 * popups and starts a race by loading the loader scene. Navigation state lives in two fields:
 * paneCurrent holds the pane the player is on, and backAction holds what Escape should do next.
 * Each Open method shows its pane and points backAction at its matching Back method, and each Back
 * method restores the parent pane and points backAction one level up. SetBackAction rebuilds
 * backAction from paneCurrent after a popup or the shop closes, and Back checks a fixed order of
 * popups before it falls back to backAction.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;

using VacuumShaders.CurvedWorld;
using LUTSystem;

public class MenuController : MonoBehaviour
{
    /// <summary>
    /// Static handle to the live controller; Awake assigns it, so the last instance to wake is the
    /// one other code reaches.
    /// </summary>
    public static MenuController instance;

    #region Panes

    public GameObject paneMainMenu;
    public GameObject paneGarage;
    public GameObject paneModeSelect;
    public GameObject paneFreeModeSelect;
    public GameObject paneStageSelect;

    /// <summary>
    /// Spawned vehicle shown with the stage select screen and hidden on the main menu, garage exit
    /// and steering select.
    /// </summary>
    public GameObject _spawnedCar;

    public GameObject paneSceneSelect;
    public GameObject paneOptions;
    public GameObject paneExtraMoney;
    public GameObject paneShop;
    public GameObject paneFreeRide;
    public GameObject buttonBack;
    public GameObject paneLoader;
    public GameObject blend;
    public GameObject buttonShop;
    
    public GameObject paneDaily;
    public GameObject colliderGO;
    /// <summary>
    /// Pane the player is on; OpenShop and OpenExtraMoney hide it but keep the reference, so their
    /// Back methods can show it again and SetBackAction can choose the right back handler.
    /// </summary>
    private GameObject paneCurrent;

    public GameObject loadingNew;
    public GameObject upperBar;
    public GameObject specialOffer;

    public GameObject paneControllsSelect;
    public GameObject paneStageMenu;

    public GameObject popupLangTut;

    public GameObject optionsLanguage;

    #endregion Panes


    #region Buttons

    [SerializeField]
    CurrencyPanel _CurrencyPanel; 

    [SerializeField]
    GameObject garageCamera;

    /// <summary>
    /// Callbacks stored by ShowBuyPopup and run by BuyPopupConfirm and BuyPopupBack when the buy
    /// popup's buttons fire.
    /// </summary>
    private Action buyConfirmAction;
    private Action buyPopupCancel;
    /// <summary>
    /// Stored by ShowTwoButtonsPopup and run by TwoButtonPopupLeft and TwoButtonPopupRight.
    /// </summary>
    private Action twoButtonsLeftAction;
    private Action twoButtonsRightAction;
    private Action oneButtonAction;

    /// <summary>
    /// What the back key does next; Back invokes it when no popup claims the press, and it may hold
    /// several delegates, as in OpenStageSelect and ShowBuyMoneyPopup.
    /// </summary>
    public System.Action backAction;

    #endregion Buttons

    public BuyPopupController popupBuy;
    public TwoButtonsPopupController popupTwoButtons;
    public OneButtonPopupController popupOneButton;
    public BuyMoneyPopupController buyMoneyPopupController;

    public TextMesh resetTime;
    public TextMesh dailyQuestTime;
    public TextMesh starterPackTime;

    public GameObject AchievementsBtn;

    /// <summary>
    /// Set to false, together with the saved "gpsLogin" flag, when the login popup is closed or
    /// used.
    /// </summary>
    bool gpsPopup;
    /// <summary>
    /// Set by ShowFailedPurchase so that Back closes the failure popup before it handles anything
    /// else.
    /// </summary>
    bool failedPurchase;

    public StarterGiftController starterGiftPopup;

    public VideoClaimPopup videoClaimPopup;
    public AvatarPopup avatarPopup;
    public FreeBikePopup freeBikePopup;

    public int highestStage;

    public PlayerLevelWindow playerLevelWindow;
    public PlayerLevelUpBarItem playerLevelUpBarItem;
    public PanStageCamera panStageCamera;
    public GarageController garageController;
    public MenuTutorialControler menuTutorialController;
    public GameObject PaneCurrent { get { return paneCurrent; } }
    /// <summary>
    /// Raised by BackLanguage after the language options close.
    /// </summary>
    public event Action RefreshEvent;

    /// <summary>
    /// Static, so it survives reloads of the menu scene; ShowDaily clears it, which makes the
    /// startup-only steps in Start run once per session.
    /// </summary>
    private static bool firstTime = true;

    /// <summary>
    /// While true, CloseCollider leaves the input-blocking collider active.
    /// </summary>
    public static bool BlockUI;

    void Awake()
    {
        instance = this;
        Global.noAds = false;
    }

    /// <summary>
    /// Coroutine that sets up the menu after each scene load. startUp copies firstTime before
    /// ShowDaily can clear it, so the branch choice below still reflects whether this is the first
    /// load of the session.
    /// </summary>
    IEnumerator Start()
    {
        LUTSystem.SceneLUT.instance.Disable();
        bool startUp = firstTime;

        TimeManager.instance.UpdateResetTime(resetTime);

        // Waits one frame at a time until the ad management data is ready, because the ad counter
        // set below reads values from it.
        while (!InGameTSVManager.instance.IsAdManagementReady)
        {
            yield return null;
        }

        // On the first load the garage and shop flags are cleared, so the first load never opens
        // those panes; the main menu comes from ShowDaily instead.
        if (firstTime)
        {
            Global.garageFirst = false;
            Global.shopFirst = false;

            // The daily bonus is held back while the rater window is open.
            while (RaterManager.instance.raterWindow.activeInHierarchy)
            {
                yield return null;
            }

            // ShowDaily runs only once a language is saved; without one, Back on the language
            // popup saves "en" and calls ShowDaily later.
            if (PlayerPrefs.GetString("lang", string.Empty) != string.Empty)
                ShowDaily();

            ShowResultsOrVideo.s_ShowAdGameplayCount = InGameTSVManager.instance.IngameRotationStart;
        }

        SoundManager.instance.PlayMenuMusic();

        UpdateMoney();

        // Flags set before the scene loaded choose the opening pane: the garage, the shop over the
        // main menu, or, on any later load, the plain main menu.
        if (Global.garageFirst)
        {
            Global.garageFirst = false;
            OpenGarageAfterLoading();
        }
        else if (Global.shopFirst)
        {
            Global.shopFirst = false;
            OpenMainMenu();
            OpenShop();
        }
        else if (!startUp)
        {
            OpenMainMenu();
        }

        CheckFreeBikePopup();

        // The level-up window waits if the free bike popup was just shown, and needs either a
        // claimed starter gift or KIllSwitch.starterGift equal to 2.
        if (PlayerLevelManager.Instance.ShouldShowLevelUpWindow && !freeBikePopup.isShown)
        {
            if (StarterGiftController.ClaimedStarterGift())
            {
                PlayerLevelManager.Instance.TryShowLevelUpWindow();
            }
            else
                if (KIllSwitch.starterGift == 2)
            {
                PlayerLevelManager.Instance.TryShowLevelUpWindow();
            }
        }

        playerLevelUpBarItem.Show();
        PlayerLevelManager.Instance.TrySetPlayerLevelUpBarItem();
    }

    public void SetPlayerLevelUpBarItem(int playerLevel, int expCurrLvl, int expForLevelUp)
    {
        playerLevelUpBarItem.SetLevelValues(playerLevel, expCurrLvl, expForLevelUp);
    }

    /// <summary>
    /// Unsubscribes itself, so it runs once per subscription. It moves the next ad threshold past
    /// the current gameplay count: with s_GameplayCounter 5 and a rotation counter of 3 the next
    /// threshold is 8.
    /// </summary>
    void WatchedVideo()
    {
        AdManager.RewardedVideoLoadedEvent -= WatchedVideo;
        ShowResultsOrVideo.s_ShowAdGameplayCount = ShowResultsOrVideo.s_GameplayCounter + InGameTSVManager.instance.IngameRotationCounter;
    }

    /// <summary>
    /// Opens the daily bonus pane if the bonus controller reports it should show; otherwise it
    /// opens the main menu, unless the options pane is open. While the daily pane is open, back
    /// claims the reward.
    /// </summary>
    public void ShowDaily()
    {
        DailyBonusController dbc = paneDaily.GetComponent<DailyBonusController>();
        if (dbc.ShowDaily())
        {
            paneDaily.SetActive(true);
            dbc.StartCheckingTime();
            blend.SetActive(true);
        }
        else if (!paneOptions.activeSelf)
        {
            OpenMainMenu();
        }

        if (paneDaily.activeSelf)
        {
            paneCurrent = paneDaily;
            backAction = dbc.ClaimReward;
        }

        firstTime = false;
    }

    /// <summary>
    /// Calls ShowDaily by name half a second later through MonoBehaviour.Invoke.
    /// </summary>
    public void ShowDailyLate()
    {
        Invoke("ShowDaily", 0.5f);
    }

    void OnDestroy()
    {
        if (SoundManager.instance != null)
            SoundManager.instance.StopMenuMusic();
    }

    /// <summary>
    /// Hides the input-blocking collider unless BlockUI is set.
    /// </summary>
    void CloseCollider()
    {
        if (BlockUI)
            return;
        colliderGO.SetActive(false);
    }
    
    void Update()
    {
        // While the collider is active and loading is done, a close is scheduled 0.1 s ahead each
        // frame until it hides.
        if (colliderGO.activeSelf)
        {
            if (Global.loaderDone)
                Invoke("CloseCollider", 0.1f);
        }

        // The inner if is this if's body, so Back runs only when Escape is pressed, the loader
        // pane is hidden, loading is done, and either the menu tutorial is not running or the
        // language popup is open.
        if (Input.GetKeyDown(KeyCode.Escape) && !paneLoader.activeSelf && Global.loaderDone)
            
        if (!Global.menuTutorialRunning || popupLangTut.activeSelf)
            {
                Back();
            }

        // While the cooldown popup is open, its text counts down each frame. With cooldownTime 30,
        // lastLevelUpTime 100 and a clock of 112.4 it shows floor(17.6) = 17 s. Once the time runs
        // out it plays the video ad, closes the popup and clears the flag.
        if (isCoolDownPopupShowing)
        {
            if (Time.realtimeSinceStartup - AdVedioCallBack.Instance.lastLevelUpTime < AdVedioCallBack.Instance.cooldownTime)
            {
                popupOneButton.text.text = "Cooldown time left:\n" + Math.Floor(AdVedioCallBack.Instance.cooldownTime - Time.realtimeSinceStartup + AdVedioCallBack.Instance.lastLevelUpTime) + " s";
            }
            else
            {
                Adunion4Unity.Instance.ShowVideoAd("14");
                CloseOneButtonPopup();
                isCoolDownPopupShowing = false;
                Adunion4Unity.Instance.showLevelUpIcon();
            }
        }
    }

    /// <summary>
    /// Handles the back key in a fixed order: the language popup, a failed purchase, the starter
    /// gift, video claim and free bike popups, then the rater window. The first open one handles
    /// the press and returns; if none is open, backAction runs.
    /// </summary>
    public void Back()
    {
        MultiplayerStage.SelectedTier = null;

        if (popupLangTut.activeSelf)
        {
            if (PlayerPrefs.GetString("lang", string.Empty) == string.Empty) //if no language or save now with default
                PlayerPrefs.SetString("lang", "en");
            popupLangTut.SetActive(false);
            ShowDaily();
            return;
        }

        if (failedPurchase)
        {
            CloseOneButtonPopup();
            failedPurchase = false;
            return;
        }


        if (starterGiftPopup.gameObject.activeInHierarchy)
        {
            starterGiftPopup.GetWithoutAd();
            return;
        }

        if (videoClaimPopup.gameObject.activeInHierarchy)
        {
            videoClaimPopup.Claim();
            return;
        }

        if (freeBikePopup.gameObject.activeInHierarchy)
        {
            freeBikePopup.Claim();
            return;
        }
        
        // The rater window is skipped while the player level window is shown, so the press falls
        // through to backAction.
        if (RaterManager.instance.raterWindow.activeInHierarchy && !playerLevelWindow.isShown)
        {
            RaterManager.instance.RaterController.RateLater();
            return;
        }

        if (backAction != null)
            backAction();
    }

    public void UpdateMoney()
    {
        _CurrencyPanel.UpdateCurrency(CurrencyPanel.CurrencyToUpdate.both);
    }

    /// <summary>
    /// Resets the menu to its root pane and makes back open the quit popup. If
    /// Global.StageSelectFirst is set, it goes straight on to the garage and stage select and skips
    /// the full-screen ad call.
    /// </summary>
    public void OpenMainMenu()
    {
        paneMainMenu.SetActive(true);
        paneStageSelect.SetActive(false);
        _spawnedCar.SetActive(false);
        paneDaily.SetActive(false);
        blend.SetActive(false);
        loadingNew.SetActive(false);
        upperBar.SetActive(true);
        paneCurrent = paneMainMenu;
        _CurrencyPanel.Show();
        resetTime.transform.parent.gameObject.SetActive(true);
        backAction = ShowExitPopup;
        UpdateMoney();
        if (Global.StageSelectFirst)
        {
            Global.StageSelectFirst = false;
            OpenGarage();
            OpenStageSelect();
        }
        else
        {
            Adunion4Unity.Instance.LogPlusPlusPlus("MenuController.OpenMainMenu");
            Adunion4Unity.Instance.ShowFullScreenAd("10");
            Adunion4Unity.Instance.showMainIcon();
        }
    }

    public void OpenOptions()
    {
        Adunion4Unity.Instance.HiddenVideoIcon();
        AchievementsBtn.SetActive(false);
        paneOptions.SetActive(true);
        paneCurrent = paneOptions;
        paneMainMenu.SetActive(false);
        LeaderboardUI.instance.SlideOut(1);
        buttonBack.SetActive(true);
        upperBar.SetActive(true);
        backAction = BackOptions;
    }

    void BackOptions()
    {
        Adunion4Unity.Instance.LogPlusPlusPlus("MenuController.BackOptions");
        Adunion4Unity.Instance.showMainIcon();
        AchievementsBtn.SetActive(true);
        paneMainMenu.SetActive(true);
        LeaderboardUI.instance.SlideIn(1);
        paneCurrent = paneMainMenu;
        paneOptions.SetActive(false);
        buttonBack.SetActive(false);
        upperBar.SetActive(true);
        backAction = ShowExitPopup;
    }

    /// <summary>
    /// Shows the loader, hides the menu and starts OpeningGarage by name, which is the form
    /// StopCoroutine with a string can stop.
    /// </summary>
    public void OpenGarage()
    {
        Adunion4Unity.Instance.LogPlusPlusPlus("MenuController.OpenGarage");
        Adunion4Unity.Instance.showLevelUpIcon();
        AchievementsBtn.SetActive(false);
        paneLoader.SetActive(true);
        _CurrencyPanel.Hide();
        paneMainMenu.SetActive(false);
        LeaderboardUI.instance.SlideOut(0);
        upperBar.SetActive(false);
        buttonBack.SetActive(false);
        StartCoroutine("OpeningGarage");
    }

    /// <summary>
    /// Waits one frame at a time until car data and steering data are ready, then opens the garage
    /// pane.
    /// </summary>
    IEnumerator OpeningGarage()
    {
        while (!CarsData.IsInitialized || !InGameTSVManager.instance.IsSteeringDataReady)
        {
            yield return null;
        }

        OpenGarageAfterLoading();

    }

    /// <summary>
    /// Also called directly from Start when Global.garageFirst is set.
    /// </summary>
    public void OpenGarageAfterLoading()
    {
        paneMainMenu.SetActive(false);
        paneGarage.SetActive(true);
        paneCurrent = paneGarage;
        paneLoader.SetActive(false);
        buttonBack.SetActive(true);
        _CurrencyPanel.Show();
        upperBar.SetActive(true);
        specialOffer.SetActive(true);

        backAction = BackGarage;
    }

    /// <summary>
    /// Leaves the garage for the main menu; OpenMainMenu then sets backAction to ShowExitPopup
    /// again.
    /// </summary>
    void BackGarage()
    {
        Adunion4Unity.Instance.LogPlusPlusPlus("MenuController.BackGarage");
        Adunion4Unity.Instance.showMainIcon();
        GPSManager.instance.ResetCache();
        LeaderboardUI.instance.SlideIn(1);
        GPSManager.instance.ShowLeaderboards(GPSManager.LeaderboardType.OneWay);
        paneCurrent = paneMainMenu;
        paneGarage.SetActive(false);
        _spawnedCar.SetActive(false);
        buttonBack.SetActive(false);
        backAction = ShowExitPopup;
        OpenMainMenu();
    }

    void OpenModeSelect()
    {
        Adunion4Unity.Instance.LogPlusPlusPlus("MenuController.OpenmodeSelect");
        paneModeSelect.SetActive(true);
        paneCurrent = paneModeSelect;
        paneGarage.SetActive(false);
        blend.SetActive(true);
        backAction = BackModeSelect;
    }

    void BackModeSelect()
    {
        Adunion4Unity.Instance.LogPlusPlusPlus("MenuController.BackModeSelect");
        paneGarage.SetActive(true);
        paneCurrent = paneGarage;
        paneModeSelect.SetActive(false);
        blend.SetActive(false);
        backAction = BackGarage;
    }

    /// <summary>
    /// Switches from the garage or main menu to stage select. The side-bar stage menu is shown only
    /// when backAction already contains OpenStageSelectWithSideBars. Delegates made from the same
    /// method on the same object compare equal, so the loop finds it. Back then runs both
    /// BackStageSelect and StageMenu.Hide.
    /// </summary>
    public void OpenStageSelect()
    {
        Adunion4Unity.Instance.LogPlusPlusPlus("MenuController.OpenStageSelect");
        Adunion4Unity.Instance.HiddenVideoIcon();
        Adunion4Unity.Instance.ShowFullScreenAd("16");
        if (!TutorialController.tutorialOn)
            Multiplayer.isStoryMode = true;
        garageCamera.SetActive(false);
        paneMainMenu.SetActive(false);
        LeaderboardUI.instance.SlideOut(0);
        
        paneStageSelect.SetActive(true);
        paneCurrent = paneStageSelect;
        paneGarage.SetActive(false);

        buttonBack.SetActive(true);
        Global.isStoryMode = true;
        _spawnedCar.SetActive(true);
        foreach (Delegate d in backAction.GetInvocationList())
            if ((Action)d == (Action)OpenStageSelectWithSideBars)
                paneStageMenu.GetComponent<StageMenu>().Show();

        backAction = BackStageSelect;
        backAction += paneStageMenu.GetComponent<StageMenu>().Hide;
    }

    /// <summary>
    /// A separate method rather than a direct call, so OpenStageSelect can spot it in backAction by
    /// delegate equality.
    /// </summary>
    public void OpenStageSelectWithSideBars()
    {
        OpenStageSelect();
    }

    public void BackStageSelect()
    {
        Adunion4Unity.Instance.LogPlusPlusPlus("MenuController.BackStageSelect");
        Adunion4Unity.Instance.showLevelUpIcon();
        garageCamera.SetActive(true);
        paneCurrent = paneGarage;
        paneGarage.SetActive(true);
        paneStageSelect.SetActive(false);
        paneStageMenu.GetComponent<StageMenu>().Hide();

        backAction = BackGarage;
    }

    /// <summary>
    /// Runs the current back handler, such as BackStageSelect, which returns to the garage and sets
    /// BackGarage; it then replaces that handler so the next back goes to the main menu.
    /// </summary>
    public void OpenGarageFromStageSelect()
    {
        backAction();
        backAction = OpenMainMenuFromGarage;
    }

    public void OpenMainMenuFromGarage()
    {
        Adunion4Unity.Instance.LogPlusPlusPlus("+++ MenuController.OpenMainMenuFromGarage");
        paneGarage.SetActive(false);
        _spawnedCar.SetActive(false);
        OpenMainMenu();
    }

    void OpenFreeModeSelect()
    {
        paneFreeModeSelect.SetActive(true);
        paneCurrent = paneFreeModeSelect;
        paneModeSelect.SetActive(false);
        blend.SetActive(true);
        Global.isStoryMode = false;
        backAction = BackFreeModeSelect;
    }

    void BackFreeModeSelect()
    {
        Adunion4Unity.Instance.LogPlusPlusPlus("MenuController.BackFreeModeSelect");
        paneModeSelect.SetActive(true);
        paneCurrent = paneModeSelect;
        paneFreeModeSelect.SetActive(false);
        blend.SetActive(true);
        backAction = BackModeSelect;
    }

    public void OpenFreeRide()
    {
        paneFreeRide.SetActive(true);
        paneCurrent = paneFreeRide;
        paneFreeModeSelect.SetActive(false);
        buttonBack.SetActive(false);
        backAction = BackFreeRide;
    }

    void BackFreeRide()
    {
        Adunion4Unity.Instance.LogPlusPlusPlus("MenuController.BackFreeRide");
        paneFreeModeSelect.SetActive(true);
        paneCurrent = paneFreeModeSelect;
        paneFreeRide.SetActive(false);
        buttonBack.SetActive(true);
        backAction = BackFreeModeSelect;
    }

    public void OpenSceneSelectAfterFreeRide()
    {
        paneSceneSelect.SetActive(true);
        paneCurrent = paneSceneSelect;
        paneFreeRide.SetActive(false);
        buttonBack.SetActive(true);
        backAction = BackSceneSelectAfterFreeRide;
    }

    void BackSceneSelectAfterFreeRide()
    {
        paneFreeRide.SetActive(true);
        paneCurrent = paneFreeRide;
        paneSceneSelect.SetActive(false);
        buttonBack.SetActive(false);
        backAction = BackFreeRide;
    }

    /// <summary>
    /// Sets paneCurrent to the scene pane, so SetBackAction maps it to BackSceneSelect.
    /// </summary>
    public void OpenSceneSelect()
    {
        paneMainMenu.SetActive(false);
        paneSceneSelect.SetActive(true);
        paneCurrent = paneSceneSelect;
        paneFreeModeSelect.SetActive(false);
        backAction = BackSceneSelect;
    }

    public void OpenSteeringSelect()
    {
        paneStageSelect.SetActive(false);
        _spawnedCar.SetActive(false);
        paneControllsSelect.SetActive(true);
        paneCurrent = paneControllsSelect;
        backAction = BackSteeringSelect;
    }

    void BackSteeringSelect()
    {
        Adunion4Unity.Instance.LogPlusPlusPlus("MenuController.BackSteeringSelect");
        paneControllsSelect.SetActive(false);
        paneCurrent = paneStageSelect;
        paneStageSelect.SetActive(true);
        _spawnedCar.SetActive(true);
        backAction = BackStageSelect;
    }

    /// <summary>
    /// Reuses the scene select pane but leaves paneCurrent as it was, so after a popup
    /// SetBackAction works from the earlier pane.
    /// </summary>
    public void OpenDailyQuest()
    {
        Adunion4Unity.Instance.HiddenVideoIcon();
        paneMainMenu.SetActive(false);
        LeaderboardUI.instance.SlideOut(1);
        paneSceneSelect.SetActive(true);
        backAction = BackFromDailyQuest;
    }

    void BackFromDailyQuest()
    {
        Adunion4Unity.Instance.LogPlusPlusPlus("MenuController.BackFromDailyQuest");
        paneSceneSelect.SetActive(false);
        paneMainMenu.SetActive(true);
        LeaderboardUI.instance.SlideIn(1);
        backAction = ShowExitPopup;
    }

    void BackSceneSelect()
    {
        Adunion4Unity.Instance.LogPlusPlusPlus("MenuController.BackSceneSelect");
        paneFreeModeSelect.SetActive(true);
        paneCurrent = paneFreeModeSelect;
        paneSceneSelect.SetActive(false);
        backAction = BackFreeModeSelect;
    }

    /// <summary>
    /// Hides paneCurrent without replacing it, so BackShop can show it again; noAds stays true
    /// while the shop is open.
    /// </summary>
    public void OpenShop()
    {
        Adunion4Unity.Instance.LogPlusPlusPlus("MenuController.OpenShop");
        Adunion4Unity.Instance.showShopIcon();
        AchievementsBtn.SetActive(false);
        paneShop.SetActive(true);
        paneCurrent.SetActive(false);
        buttonShop.SetActive(false);
        buttonBack.SetActive(true);
        paneStageMenu.SetActive(false);
        Global.noAds = true;
        LeaderboardUI.instance.SlideOut(1);
        backAction = BackShop;
    }

    /// <summary>
    /// Shows the pane under the shop again, then sets buttons and icons by which pane that is; any
    /// other pane hides the video icon. SetBackAction then maps paneCurrent back to its handler.
    /// </summary>
    void BackShop()
    {
        Adunion4Unity.Instance.LogPlusPlusPlus("MenuController.BackShop");
        AchievementsBtn.SetActive(false);
        paneCurrent.SetActive(true);
        paneStageMenu.SetActive(true);
        paneShop.SetActive(false);
        buttonShop.SetActive(true);
        if (paneCurrent == paneGarage)
        {
            Adunion4Unity.Instance.LogPlusPlusPlus("MenuController.BackShop.paneGarage");
            Adunion4Unity.Instance.showLevelUpIcon();
        }
        else if (paneCurrent == paneFreeRide)
        {
            Adunion4Unity.Instance.LogPlusPlusPlus("MenuController.BackShop.paneFreeRide");
            buttonBack.SetActive(false);
            AchievementsBtn.SetActive(true);
        }
        else if (paneCurrent == paneMainMenu)
        {
            Adunion4Unity.Instance.LogPlusPlusPlus("MenuController.BackShop.paneMainMenu");
            Adunion4Unity.Instance.showMainIcon();
            buttonBack.SetActive(false);
            LeaderboardUI.instance.SlideIn(1);
            AchievementsBtn.SetActive(true);
        }
        else
        {
            Adunion4Unity.Instance.HiddenVideoIcon();
        }
        Global.noAds = false;

        SetBackAction();
    }

    /// <summary>
    /// Hides paneCurrent without replacing it, so BackExtraMoney can show it again.
    /// </summary>
    void OpenExtraMoney()
    {
        paneExtraMoney.SetActive(true);
        paneCurrent.SetActive(false);
        backAction = BackExtraMoney;
    }

    void BackExtraMoney()
    {
        Adunion4Unity.Instance.LogPlusPlusPlus("MenuController.BackExtraMoney");
        paneCurrent.SetActive(true);
        paneExtraMoney.SetActive(false);
        SetBackAction();
    }

    public void OpenLanguage()
    {
        Adunion4Unity.Instance.LogPlusPlusPlus("MenuController.OpenLanguage");

        optionsLanguage.SetActive(true);
        backAction = BackLanguage;

    }

    /// <summary>
    /// Raises RefreshEvent after the language pane closes, so listeners can react to the language
    /// chosen there.
    /// </summary>
    void BackLanguage()
    {
        Adunion4Unity.Instance.LogPlusPlusPlus("MenuController.BackLanguage");
        optionsLanguage.SetActive(false);
        backAction = BackOptions;

        if (RefreshEvent != null)
        {
            RefreshEvent();
        }
    }

    /// <summary>
    /// Asks for confirmation before quitting. The left button quits, and both the right button and
    /// back close the popup and show the main icon again; closing also restores backAction through
    /// SetBackAction.
    /// </summary>
    void ShowExitPopup()
    {
        Adunion4Unity.Instance.LogPlusPlusPlus("MenuController.ShowExitPopup");
        Adunion4Unity.Instance.ShowFullScreenAd("13");
        Adunion4Unity.Instance.HiddenVideoIcon();
        string popupText = "ARE YOU SURE YOU WANT TO QUIT?";
        ShowTwoButtonsPopup(
            popupText,
            "YES",
            "NO",
            CloseGame,
            (Action)CloseTwoButtonPopup + delegate { Adunion4Unity.Instance.showMainIcon(); },
            (Action)CloseTwoButtonPopup + delegate { Adunion4Unity.Instance.showMainIcon(); },
            false);
    }

    void CloseGame()
    {
        CloseTwoButtonPopup();
        Application.Quit();
    }

    /// <summary>
    /// Picks the back handler that matches the screen on show. An open shop comes first, and then
    /// paneCurrent decides. If paneCurrent matches none of the listed panes, backAction is left
    /// unchanged.
    /// </summary>
    void SetBackAction()
    {
        if (paneShop.activeInHierarchy)
        {
            backAction = BackShop;
        }
        else if (paneCurrent == paneGarage)
        {
            backAction = BackGarage;
        }
        else if (paneCurrent == paneFreeModeSelect)
        {
            backAction = BackFreeModeSelect;
        }
        else if (paneCurrent == paneFreeRide)
        {
            backAction = BackFreeRide;
        }
        else if (paneCurrent == paneModeSelect)
        {
            backAction = BackModeSelect;
        }
        else if (paneCurrent == paneSceneSelect)
        {
            backAction = BackSceneSelect;
        }
        else if (paneCurrent == paneStageSelect)
        {
            backAction = BackStageSelect;
        }
        else if (paneCurrent == paneControllsSelect)
        {
            backAction = BackSteeringSelect;
        }
        else if (paneCurrent == paneMainMenu)
        {
            if (paneShop.activeInHierarchy)
                backAction = BackShop;
            else
                backAction = ShowExitPopup;
        }
        else if (paneCurrent == paneOptions)
        {
            backAction = BackOptions;
        }
        else if (paneCurrent == paneDaily)
        {
            backAction = paneDaily.GetComponent<DailyBonusController>().ClaimReward;
        }
    }

    /// <summary>
    /// A player with no races yet goes to steering select first; later races start at once.
    /// </summary>
    public void ShowSteeringOrStartGame()
    {
        if (Global.RacesPlayed == 0)
        {
            OpenSteeringSelect();
            return;
        }

        StartGame();
    }

    /// <summary>
    /// Chooses the scene to race on, stores it in Global.sceneToLoad, then starts loading the
    /// loader scene asynchronously and keeps the operation in Global.loadingOperation.
    /// </summary>
    public void StartGame()
    {
        Global.noAds = true;

        InGameTSVManager.instance.CreateSpawnCarsTable();
        InGameTSVManager.instance.CreateDifficultyData();

        // A daily race takes its map from the daily quest when KIllSwitch.dailyUpdate is set,
        // otherwise from Global.sceneType. A value outside the four cases leaves sceneToLoad
        // unchanged.
        if (Global.playModeType == Global.PlayModeType.daily_race)
        {
            if (KIllSwitch.dailyUpdate)
            {
                switch (DailyQuestsManager.GetDailyQuestMissionInfo().dailyQuestRaceInfo.stageMapId)
                {
                    case 0:
                        Global.sceneToLoad = "Hawaii_Final";
                        break;
                    case 1:
                        Global.sceneToLoad = "Desert";
                        break;
                    case 2:
                        Global.sceneToLoad = "Snow_bis";
                        break;
                    case 3:
                        Global.sceneToLoad = "Hawaii_night";
                        break;
                    default:
                        break;
                }
            }
            else
            {
                switch (Global.sceneType)
                {
                    case Global.SceneType.suburbs:
                        Global.sceneToLoad = "Hawaii_Final";
                        break;
                    case Global.SceneType.desert:
                        Global.sceneToLoad = "Desert";
                        break;
                    case Global.SceneType.snow:
                        Global.sceneToLoad = "Snow_bis";
                        break;
                    case Global.SceneType.night_city:
                        Global.sceneToLoad = "Hawaii_night";
                        break;
                    default:
                        break;
                }
            }
        }
        else
        {
            // Indices 0 and 1 are open from the start; 2 and 3 read unlock flags keyed by the snow
            // and night_city scene type names.
            bool[] sceneAvailable = { true, true, false, false };
            sceneAvailable[2] = PlayerPrefs.GetInt(Global.SceneType.snow.ToString(), 0) == 1;
            sceneAvailable[3] = PlayerPrefs.GetInt(Global.SceneType.night_city.ToString(), 0) == 1;
            // Keeps the current scene type if it is open, and otherwise rerolls Random.Range(0,
            // 4), which returns 0 to 3, until it lands on an open one. The loop ends because
            // indices 0 and 1 are always open. With snow locked and selected, a roll of 1 picks
            // the second scene.
            int rand = (int)Global.sceneType;
            while (!sceneAvailable[rand])
                rand = UnityEngine.Random.Range(0, 4);

            Global.sceneType = (Global.SceneType)rand;

            switch (rand)
            {
                case 0:
                    Global.sceneToLoad = "Hawaii_Final";
                    break;
                case 1:
                    Global.sceneToLoad = "Desert";
                    break;
                case 2:
                    Global.sceneToLoad = "Snow_bis";
                    break;
                case 3:
                    Global.sceneToLoad = "Hawaii_night";
                    break;
            }
        }

        Global.loadingOperation = SceneManager.LoadSceneAsync("loader_scene");

        // The favourite car check and the race counter run after the load has started, and then
        // the menu panes give way to the loader pane.
        GarageController.CheckFavouriteCar();

        Global.IncreaseRacesPlayed();

        buttonBack.SetActive(false);
        paneSceneSelect.SetActive(false);
        paneModeSelect.SetActive(false);

        _CurrencyPanel.Hide();

        paneLoader.SetActive(true);
    }

    /// <summary>
    /// Closing any one-button popup rebuilds backAction from paneCurrent.
    /// </summary>
    public void CloseOneButtonPopup()
    {
        popupOneButton.gameObject.SetActive(false);
        SetBackAction();
    }

    /// <summary>
    /// The back chain is onCancel followed by BuyMoneyPopupBack. With a null onCancel it holds only
    /// BuyMoneyPopupBack.
    /// </summary>
    public void ShowBuyMoneyPopup(int money, ShopManager.CurrencyType currency = ShopManager.CurrencyType.soft, Action onCancel = null)
    {
        Global.noAds = true;
        buyMoneyPopupController.gameObject.SetActive(true);
        buyMoneyPopupController.SetMoney(money, currency);
        backAction = onCancel;
        
        backAction += BuyMoneyPopupBack;
    }
    /// <summary>
    /// Removes itself from backAction before invoking what remains, so the call does not recurse;
    /// only the onCancel part runs, if one was given. With a null onCancel nothing is left to call.
    /// SetBackAction then restores the normal handler.
    /// </summary>
    public void BuyMoneyPopupBack()
    {
        Adunion4Unity.Instance.HiddenVideoIcon();
        if (GarageController.currentPurchaseType == GarageController.PurchaseType.upgrade)
        {
            Adunion4Unity.Instance.showLevelUpIcon();
        }
        backAction -= BuyMoneyPopupBack;

        if (backAction != null)
        {
            backAction();
        }
        Global.noAds = false;
        buyMoneyPopupController.gameObject.SetActive(false);
        SetBackAction();
    }

    /// <summary>
    /// If the item name contains "upgrade", checked case-sensitively, the back, cancel and confirm
    /// actions are each followed by restoring the level-up icon.
    /// </summary>
    public void ShowBuyPopup(string name, int price, Action completeAction, Action cancelAction, ShopManager.CurrencyType currencyType = ShopManager.CurrencyType.soft)
    {
        Adunion4Unity.Instance.HiddenVideoIcon();
        popupBuy.gameObject.SetActive(true);
        popupBuy.SetTexts(name, price, currencyType);
        if (name.Contains("upgrade"))
        {
            backAction = (Action)BuyPopupBack + delegate { Adunion4Unity.Instance.showLevelUpIcon(); };
            buyPopupCancel = cancelAction + delegate { Adunion4Unity.Instance.showLevelUpIcon(); };
            buyConfirmAction = completeAction + delegate { Adunion4Unity.Instance.showLevelUpIcon(); };
        }
        else 
        {
            backAction = BuyPopupBack;
            buyPopupCancel = cancelAction;
            buyConfirmAction = completeAction;
        }
    }

    /// <summary>
    /// Runs the stored cancel action, hides the popup and rebuilds backAction.
    /// </summary>
    void BuyPopupBack()
    {
        if (buyPopupCancel != null)
            buyPopupCancel();
        popupBuy.gameObject.SetActive(false);
        SetBackAction();
    }

    /// <summary>
    /// Runs the confirm action and then BuyPopupBack, so the stored cancel action also runs after
    /// it.
    /// </summary>
    void BuyPopupConfirm()
    {
        if (buyConfirmAction != null)
            buyConfirmAction();
        BuyPopupBack();
    }

    void TwoButtonPopupRight()
    {
        if (twoButtonsRightAction != null)
            twoButtonsRightAction();
    }

    void TwoButtonPopupLeft()
    {
        if (twoButtonsLeftAction != null)
            twoButtonsLeftAction();
    }

    /// <summary>
    /// Clears failedPurchase before the stored action runs.
    /// </summary>
    void OneButtonPopup()
    {
        failedPurchase = false;
        if (oneButtonAction != null)
            oneButtonAction();
    }

    /// <summary>
    /// The backAction parameter shadows the field, so this.backAction is what sets the field. The
    /// gps flag chooses which button row the popup shows.
    /// </summary>
    void ShowTwoButtonsPopup(string popupText, string leftButton, string rightButton, Action leftAction, Action rightAction, Action backAction, bool gps = false)
    {
        popupTwoButtons.gameObject.SetActive(true);
        popupTwoButtons.text.text = popupText;
        popupTwoButtons.left.text = leftButton;
        popupTwoButtons.right.text = rightButton;
        twoButtonsLeftAction = leftAction;
        twoButtonsRightAction = rightAction;
        popupTwoButtons.normalButton.SetActive(!gps);
        popupTwoButtons.gpsButton.SetActive(gps);

        this.backAction = backAction;
    }

    /// <summary>
    /// The button and the back key share one action.
    /// </summary>
    public void ShowOneButtonPopup(string popupText, string button, Action buttonAction)
    {
        popupOneButton.gameObject.SetActive(true);
        popupOneButton.text.text = popupText;
        popupOneButton.button.text = button;
        oneButtonAction = buttonAction;
        backAction = buttonAction;
    }


    /// <summary>
    /// Starts the login and closes the popup; if the login popup was up, it records "gpsLogin" as 1
    /// in PlayerPrefs.
    /// </summary>
    void LogToLeaderBoards()
    {
        GPSManager.instance.LogIn(false);
        popupTwoButtons.gameObject.SetActive(false);
        if (gpsPopup)
        {
            gpsPopup = false;
            PlayerPrefs.SetInt("gpsLogin", 1);
        }

    }

    void CloseTwoButtonPopup()
    {
        popupTwoButtons.gameObject.SetActive(false);
        SetBackAction();
    }

    void CloseTwoButtonPopupGPS()
    {
        gpsPopup = false;
        PlayerPrefs.SetInt("gpsLogin", 1);
        popupTwoButtons.gameObject.SetActive(false);
        SetBackAction();
    }

    /// <summary>
    /// Shows the error with a translated back label, then leaves the shop through BackShop.
    /// BackShop resets backAction, so the failedPurchase flag is what makes Back close this popup
    /// first.
    /// </summary>
    public void ShowFailedPurchase(string message)
    {
        ShowOneButtonPopup(message, Translations.Get("button_back"), CloseOneButtonPopup);
        failedPurchase = true;
        BackShop();
    }

    /// <summary>
    /// Shows the leaderboard if the current week is active; otherwise it asks GPSManager to
    /// retrieve it. The two methods below do the same for the other leaderboard types.
    /// </summary>
    public void OpenOneWayLeaderboard()
    {
        if (GPSManager.instance.IsCurrentWeekActive)
        {
            GPSManager.instance.ShowLeaderboards(GPSManager.LeaderboardType.OneWay);
        }
        else
        {
            GPSManager.instance.RetrieveLeaderboards(GPSManager.LeaderboardType.OneWay);
        }
    }

    public void OpenTwoWayLeaderboard()
    {
        if (GPSManager.instance.IsCurrentWeekActive)
        {
            GPSManager.instance.ShowLeaderboards(GPSManager.LeaderboardType.TwoWay);
        }
        else
        {
            GPSManager.instance.RetrieveLeaderboards(GPSManager.LeaderboardType.TwoWay);
        }
    }

    public void OpenTimeChallangeLeaderboard()
    {
        if (GPSManager.instance.IsCurrentWeekActive)
        {
            GPSManager.instance.ShowLeaderboards(GPSManager.LeaderboardType.Time);
        }
        else
        {
            GPSManager.instance.RetrieveLeaderboards(GPSManager.LeaderboardType.Time);
        }
    }

    /// <summary>
    /// When KIllSwitch.freeBike is set, grants one bike for each completed stage whose reward is
    /// not yet flagged, shows the popup, and sets the flag whether or not a bike was granted.
    /// </summary>
    private void CheckFreeBikePopup()
    {
        if (KIllSwitch.freeBike)
        {
            for (int i = 0; i < FreeBikeData.GetFreeBikesAmount(); i++)
            {
                int stageId = FreeBikeData.GetStageId(i);
                if (PlayerPrefs.GetInt("stage" + stageId, -1) > 0 && PlayerPrefs.GetInt("FreeBike" + stageId, 0) == 0)
                {
                    int freeBikeId = FreeBikeData.GetFreeBikeId(i);
                    // When the helper key is set, the grant moves up to the next bike that is not
                    // yet available, below 15: starting at 12 with 12 and 13 owned, bike 14 is
                    // granted. If all of them up to 14 are owned, nothing is granted.
                    if (PlayerPrefs.GetInt("version1.10helper" + stageId, -1) > 0)
                    {
                        while (freeBikeId < 15 && CarsData.carsInfo[freeBikeId].available)
                        {
                            freeBikeId++;
                        }
                        if (freeBikeId < 15)
                        {
                            CarsData.carsInfo[freeBikeId].available = true;
                            CarsData.carsInfo[freeBikeId].Save();
                            freeBikePopup.ShowFreeBikePopup(freeBikeId);
                        }
                    }
                    else
                    {
                        CarsData.carsInfo[freeBikeId].available = true;
                        CarsData.carsInfo[freeBikeId].Save();
                        freeBikePopup.ShowFreeBikePopup(freeBikeId);
                    }
                    PlayerPrefs.SetInt("FreeBike" + stageId, 1);
                    PlayerPrefs.Save();
                }
            }
        }
    }

    /// <summary>
    /// Counts the consecutive completed stages from 0: with stage0 and stage1 above 0 and no stage2
    /// entry, highestStage is 2. mapStageControllers therefore needs at least highestStage + 1
    /// entries.
    /// </summary>
    public void FindHighestStage()
    {
        highestStage = 0;
        while (PlayerPrefs.GetInt("stage" + highestStage, -1) > 0)
            highestStage++;
        StageController.s_currentStageID = highestStage;
        StageController._CurrentStageController = panStageCamera.mapStageControllers[highestStage];
    }
    /// <summary>
    /// Read by Update every frame to refresh or end the cooldown popup.
    /// </summary>
    public bool isCoolDownPopupShowing = false;
    public float lastLevelUpVideoTime = .0f;
    public float coolDownTime = .0f;
    /// <summary>
    /// The first text uses coolDownTime, and Update then replaces it with the live countdown. OK
    /// closes the popup, clears the flag and restores the level-up icon.
    /// </summary>
    public void ShowLevelUpCoolDowPopup()
    {
        ShowOneButtonPopup(
            "Cooldown time left:\n" + coolDownTime + " s"
            , "OK", (Action)CloseOneButtonPopup + delegate { isCoolDownPopupShowing = false; } + delegate { Adunion4Unity.Instance.showLevelUpIcon(); });

        isCoolDownPopupShowing = true;
        Adunion4Unity.Instance.HiddenVideoIcon();
    }
}
