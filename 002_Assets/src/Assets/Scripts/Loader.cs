/*
 * Runs the startup sequence and survives scene loads while doing it. Awake sets the multiplayer
 * and sleep settings, the graphics quality and the saved language. Start waits for ad data, sets
 * up the ad manager and starts Load. Load may download the kill-switch config, then opens
 * MainMenu, waits for its controller and may hold on the privacy popup. WaitForInterstitialCache
 * waits for an entry interstitial up to adLoadTimeout seconds and shows it if allowed. The loader
 * destroys itself when no ad shows, or when the ad closes. Update spins the wheel meanwhile.
 */
using System.Collections;
using Prime31;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Serialization;

public class Loader : MonoBehaviour
{
    public GameObject wheelObject;
    public GameObject loaderObject;
    private float speed = 200f;
    public GameObject pp;
    private bool entryShowing;
    private void Awake()
    {
        Multiplayer.multiplayerAsynchronous = false;
        Screen.sleepTimeout = -1;
        FacebookCombo.init();
        // Keeps the coroutines alive after MainMenu replaces the current scene.
        DontDestroyOnLoad(gameObject);
        // Saved setting 0/1/2 maps to quality level 0/2/4; any other value leaves quality
        // unchanged.
        switch (PlayerPrefs.GetInt("graphics", 0))
        {
            case 0:
                QualitySettings.SetQualityLevel(0, false);
                break;
            case 1:
                QualitySettings.SetQualityLevel(2, false);
                break;
            case 2:
                QualitySettings.SetQualityLevel(4, false);
                break;
        }
        LanguageController.Init();
        string savedLang = PlayerPrefs.GetString("lang", string.Empty);
        // With no saved language, English is used.
        if (savedLang != string.Empty)
        {
            LocalizationManager.SwitchTo(LanguageController.LangVal(savedLang));
        }
        else
        {
            LocalizationManager.SwitchTo("en");
        }
    }
    private IEnumerator Start()
    {
        Global.SetLastActivity();
        while (!AdsDataDownloader.dataLoaded)
        {
            yield return null;
        }
        AdManager.Create();
        AdManager adManager = AdManager.Instance;
        adManager.Init();
        adManager.MarkSceneLoaded();
        this.StartCoroutine("Load");
        yield break;
    }
    public float adLoadTimeout = 20f;
    private IEnumerator Load()
    {
        if (Global.KIllSwitchFirstSesion)
        {
            yield return this.StartCoroutine(KIllSwitch.DownloadConfig());
        }
        KIllSwitch.LoadConfig();
        DailyQuestsManager.Init();
        SceneManager.LoadScene("MainMenu");
        // LoadScene completes on a later frame, so this polls until the menu controller sets its
        // instance.
        while (MenuController.instance == null)
        {
            yield return null;
        }
        MenuController.instance.FindHighestStage();
        // The privacy popup shows when it has not been accepted and the session count is not 1;
        // the loop waits until PPPlay hides it.
        if (PlayerPrefs.GetInt("PrivacyPolicy", 0) == 0 && PlayerPrefs.GetInt("sessionsCount") != 1)
        {
            this.pp.SetActive(true);
            while (this.pp.activeSelf)
            {
                yield return null;
            }
        }
        yield return this.StartCoroutine("WaitForInterstitialCache");
        yield break;
    }
    private IEnumerator WaitForInterstitialCache()
    {
        Global.loaderDone = true;
        // Real time is used, so the 20 s timeout runs independently of Time.timeScale.
        float deadline = Time.realtimeSinceStartup + this.adLoadTimeout;
        // Waits while the ad is not ready and ads may still show: first session only with
        // entryFirst, later sessions always, online and before the deadline.
        while (!AdManager.Instance.IsReady() && (SessionInfo.Session == 1 && AdsDataDownloader.entryFirst || SessionInfo.Session > 1) && Connectivity.IsInternetConnected() && Global.CanShowAds && Time.realtimeSinceStartup < deadline)
        {
            yield return null;
        }
        if ((SessionInfo.Session == 1 && AdsDataDownloader.entryFirst && AdManager.Instance.CanShowEntry() && AdManager.Instance.IsReady() || SessionInfo.Session > 1 && AdManager.Instance.CanShowEntry() && AdManager.Instance.IsReady()) && Connectivity.IsInternetConnected())
        {
            // Subscribing before showing ensures the close event is caught; if showing fails, the
            // handler is removed and the loader finishes at once.
            AdManager.InterstitialClosedEvent += this.EntryClosed;
            if (AdManager.Instance.TryShowEntry())
            {
                this.entryShowing = true;
            }
            else
            {
                AdManager.InterstitialClosedEvent -= this.EntryClosed;
                AdManager.Instance.MarkLoaderFinished();
                Destroy(gameObject);
            }
        }
        else
        {
            AdManager.Instance.MarkLoaderFinished();
            Destroy(gameObject);
        }
        while (this.entryShowing)
        {
            yield return null;
        }
        yield break;
    }
    /// <summary>
    /// Runs when the entry ad closes: unsubscribes, reports the loader finished and destroys it.
    /// </summary>
    private void EntryClosed()
    {
        AdManager.InterstitialClosedEvent -= this.EntryClosed;
        this.entryShowing = false;
        AdManager.Instance.MarkLoaderFinished();
        Destroy(gameObject);
    }
    private void Update()
    {
        Vector3 localEulerAngles = this.wheelObject.transform.localEulerAngles;
        // Turns the wheel clockwise at 200 degrees per second.
        localEulerAngles.z -= this.speed * Time.deltaTime;
        this.wheelObject.transform.localEulerAngles = localEulerAngles;
    }
    public void PPPlay()
    {
        PlayerPrefs.SetInt("PrivacyPolicy", 1);
        this.pp.SetActive(false);
    }
}
