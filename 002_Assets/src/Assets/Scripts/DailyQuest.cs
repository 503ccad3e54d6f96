/*
 * Drives the menu's daily race button: it decides whether today's daily race can be played or must
 * wait, shows a countdown until it unlocks, and starts the race. OnEnable picks one of two flows.
 * The older flow keeps the unlock time in PlayerPrefs. The newer flow asks DailyQuestsManager for
 * the reward preview, win progress, wait time and whether an ad can skip the wait. Both flows
 * share _LockTime and _IsDailyAvailable. When Countdown sees _LockTime pass, it clears the stored
 * lock and re-runs OnEnable; the rewarded-video callbacks also refresh through OnEnable after
 * skipping the wait.
 */
using UnityEngine;

public class DailyQuest : MonoBehaviour
{
    public TextMesh[] DailyCountdowns;
    public TextMesh DailyCountdown;
    public GameObject play;
    public GameObject countDownBig;
    public TextMesh progressBarText;
    public GameObject softHP;
    public GameObject hardHP;
    public GameObject softAndHardHP;
    public GameObject bikeHP;
    public ProgressBarController progressBarController;
    public GameObject watchVideoButton;
    public SpriteRenderer bike;
    [SerializeField]
    private GameObject _Panel;
    [SerializeField]
    private GameObject _newPanel;
    private System.DateTime _LockTime;
    private string _LockTimeText;
    private System.DateTime _Today;
    private bool _IsDailyAvailable;
    private static int raceId;
    private static int carId;
    private string[] carStrings = new string[] 
    {
        "Car1",
        "Car2",
        "Car3",
        "Car4",
        "Car5",
        "Car6",
        "Car7",
        "Car8",
        "Car9",
        "Car10",
        "Car11",
        "Car12",
        "Car13",
        "Car14",
        "Car15",
        "Police"
    };

    private void OnEnable()
    {
        // Cleared first so that a refresh re-derives availability; only EnableDailyQuest or the
        // no-wait branch of the newer flow set it back to true.
        this._IsDailyAvailable = false;
        if (KIllSwitch.dailyUpdate)
        {
            this.CheckDailyQuest_Update_1_9();
        }
        else
        {
            this.CheckDailyQuest();
        }
    }

    /// <summary>
    /// Older flow: an empty "lockTime" preference means nothing is locked; otherwise the stored
    /// text is parsed back into the time SetLock saved.
    /// </summary>
    private void CheckDailyQuest()
    {
        // The panel is shown only once at least one race has been played.
        this._Panel.SetActive(Global.RacesPlayed > 0);
        GetComponent<BoxCollider>().enabled = true;
        this._LockTimeText = PlayerPrefs.GetString("lockTime");
        if (string.IsNullOrEmpty(this._LockTimeText))
        {
            this.EnableDailyQuest();
        }
        else
        {
            // SetLock writes this value with DateTime.ToString, so both the write and this parse
            // depend on the same culture format.
            this._LockTime = System.DateTime.Parse(this._LockTimeText);
            StartCoroutine(this.Countdown());
        }
    }

    private void CheckDailyQuest_Update_1_9()
    {
        this._newPanel.SetActive(Global.RacesPlayed > 0);
        DailyMaxReward dailyMaxReward = DailyQuestsManager.GetDailyMaxReward();
        this.softHP.SetActive(false);
        this.hardHP.SetActive(false);
        this.softAndHardHP.SetActive(false);
        this.bikeHP.SetActive(false);
        // All four previews are hidden first so that at most one matches the reward kind; any
        // other enum value leaves all four hidden.
        switch (dailyMaxReward.GetDailyMaxRewardEnum())
        {
            case DailyMaxRewardEnum.Soft:
                this.softHP.SetActive(true);
                break;
            case DailyMaxRewardEnum.Hard:
                this.hardHP.SetActive(true);
                break;
            case DailyMaxRewardEnum.SoftAndHard:
                this.softAndHardHP.SetActive(true);
                break;
            case DailyMaxRewardEnum.Bike:
                this.bikeHP.SetActive(true);
                this.bike.sprite = CarsData.instance.cars[dailyMaxReward.bikeId].carSprite;
                break;
        }
        this.progressBarController.gameObject.SetActive(true);
        // Multiplying by 1f forces float division, so 2 wins of 5 races gives 0.4 and the label
        // reads "2/5"; with zero races the float result is NaN or infinity rather than an
        // exception.
        float progress = 1f * DailyQuestsManager.GetDailyRacersWinInDay() / DailyQuestsManager.GetDailyRacersInDay();
        this.progressBarController.SetProgress(progress);
        this.progressBarText.text = DailyQuestsManager.GetDailyRacersWinInDay().ToString() + "/" + DailyQuestsManager.GetDailyRacersInDay().ToString();
        if (!DailyQuestsManager.WaitForDaily())
        {
            this._IsDailyAvailable = true;
            this.countDownBig.SetActive(false);
            this.watchVideoButton.SetActive(false);
            this.play.SetActive(true);
            GetComponent<BoxCollider>().enabled = true;
        }
        else
        {
            this._LockTime = DailyQuestsManager.GetDateTimeToWait();
            this.play.SetActive(false);
            StartCoroutine(this.Countdown());
            // When an ad cannot skip the wait, only the big countdown is shown. When it can, the
            // watch button appears only if a rewarded video is cached and the device is online.
            if (!DailyQuestsManager.WaitForDailyWithAd())
            {
                this.progressBarController.gameObject.SetActive(false);
                this.watchVideoButton.SetActive(false);
                this.countDownBig.SetActive(true);
            }
            else if (AdManager.Instance.IsRewardedVideoCached() && Connectivity.IsInternetConnected())
            {
                this.watchVideoButton.SetActive(true);
                this.countDownBig.SetActive(false);
            }
            else
            {
                this.watchVideoButton.SetActive(false);
                this.countDownBig.SetActive(true);
            }
        }
    }

    private System.Collections.IEnumerator Countdown()
    {
        while (true)
        {
            // Checked before the frame wait, so the label shows the value taken just before the
            // end of the frame; the loop ends once the remaining time is zero or less.
            System.TimeSpan remainingTime = this._LockTime - System.DateTime.Now;
            if (remainingTime <= System.TimeSpan.Zero)
            {
                break;
            }
            yield return new WaitForEndOfFrame();
            // TimeSpan.Hours is only the 0–23 hour component, so whole days are not shown; a lock
            // set by SetLock at the next midnight is always less than a day away.
            this.DailyCountdown.text = string.Format("{0:00}:{1:00}:{2:00}", remainingTime.Hours, remainingTime.Minutes, remainingTime.Seconds);
            for (int i = 0; i < this.DailyCountdowns.Length; i++)
            {
                // Only countdown labels whose own object is active are updated.
                if (this.DailyCountdowns[i].gameObject.activeSelf)
                {
                    this.DailyCountdowns[i].text = string.Format("{0:00}:{1:00}:{2:00}", remainingTime.Hours, remainingTime.Minutes, remainingTime.Seconds);
                }
            }

            yield return new WaitForSeconds(0.3f);
        }
        // Clearing the stored lock before re-running OnEnable lets the older flow take the
        // EnableDailyQuest path; the newer flow reads its wait from DailyQuestsManager instead.
        PlayerPrefs.SetString("lockTime", string.Empty);
        PlayerPrefs.Save();
        this.OnEnable();
        yield break;
    }

    private void EnableDailyQuest()
    {
        this._IsDailyAvailable = true;
        this.DailyCountdown.text = Translations.Get("button_daily_quest_play");
    }

    /// <summary>
    /// Does nothing unless availability was set by the current refresh. In the newer flow a fresh
    /// mission is requested before its info is read, so idAi belongs to the new mission; an idAi
    /// above zero also loads a multiplayer setup for that AI.
    /// </summary>
    private void PlayDailyQuest()
    {
        if (!this._IsDailyAvailable)
        {
            return;
        }
        if (KIllSwitch.dailyUpdate)
        {
            DailyQuestsManager.GetNewDailyQuestMissionInfo();
        }
        if (KIllSwitch.dailyUpdate && DailyQuestsManager.GetDailyQuestMissionInfo().dailyQuestRaceInfo.idAi > 0)
        {
            Multiplayer.Instance.LoadMultiplayerForDaily(DailyQuestsManager.GetDailyQuestMissionInfo().dailyQuestRaceInfo.idAi);
        }
        // Locking happens before the game starts, so leaving mid-race still consumes the day's
        // attempt.
        this.SetLock();
        Global.playModeType = Global.PlayModeType.daily_race;
        Global.isStoryMode = false;
        MenuController.instance.StartGame();
    }

    private void SetLock()
    {
        this._Today = System.DateTime.Today;
        this._IsDailyAvailable = false;
        // Next local midnight: a race started at 15:30 locks until 00:00 of the following day, and
        // the reminder notification is scheduled 8 hours later, at 08:00.
        System.DateTime dateTime = new System.DateTime(this._Today.Year, this._Today.Month, this._Today.Day, 0, 0, 0);
        this._LockTime = dateTime.Add(new System.TimeSpan(24, 0, 0));
        Notifications.instance.CreateNotification(this._LockTime.AddHours(8.0), Translations.Get("notification_daily"), 2);
        // Saved immediately so the lock persists even if the app is closed during the race.
        PlayerPrefs.SetString("lockTime", this._LockTime.ToString());
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Registers VideoQuestCallback, which skips the wait and refreshes through OnEnable.
    /// </summary>
    public void WatchVideo()
    {
        Adunion4Unity.Instance.ShowVideoAd("14");
        AdVedioCallBack.Instance.SetCallback(new System.Action(this.VideoQuestCallback));
    }

    public void VideoWatched(bool watched)
    {
        // Unsubscribes on every close, so one subscription produces one handling, and a skip
        // happens only when the video was watched to the end.
        AdManager.RewardedVideoClosedEvent -= this.VideoWatched;
        if (watched)
        {
            DailyQuestsManager.SkipTimeByRewardedVideo();
            this.OnEnable();
        }
    }

    public void VideoQuestCallback()
    {
        DailyQuestsManager.SkipTimeByRewardedVideo();
        this.OnEnable();
    }
}
