/*
 * Runs the revive offer shown when a race ends. It disables the player car collider, decides
 * whether a revive is still allowed, shows the hard-currency and rewarded-video options, and
 * starts a countdown that skips to the results (or finishes a daily race) when it runs out. Paying
 * or a completed video leads to ExecuteRevive, which restores game time, pauses the game and lets
 * the interface count down before ResetCar unpauses it and restarts the car. The static CanRevive
 * is cleared on each revive attempt, so later calls to Show(float) go straight to the results
 * while it stays false.
 */
using UnityEngine;
using System.Collections;
using MIVEFEN.Ads;


public class ReviveWindow : MonoBehaviour
{
	[SerializeField]
	TextMesh _CounterText;
	[SerializeField]
	TextMesh _HardPrice;
	[SerializeField]
	GameButton _VideoRevive;
	[SerializeField]
	GameButton _HardRevive;

	[SerializeField]
	Popup _Popup;
	/// <summary>
	/// Shared across instances; VideoRevive and HardRevive clear it, and while it is false
	/// Show(float) shows no offer.
	/// </summary>
	public static bool CanRevive = true;

	/// <summary>
	/// While true, CountDown waits frame by frame without advancing; it is set when the
	/// not-enough-currency popup opens and cleared when it closes.
	/// </summary>
	bool _IsCounterPaused;

	int hardPrice;
	float additionalTime;

	/// <summary>
	/// Multiplier on each 0.1-unit countdown wait; 1 gives about five seconds in total.
	/// </summary>
	private float _TimeScale = 1f;

    bool RewardedVideoClosedEventBool;

    void Update()
	{
		// Hides the video option if connectivity drops while the window is open; it is not shown
		// again until the next Show.
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			_VideoRevive.gameObject.SetActive (false);
		}
	}

	public void Show()
	{
		Show (5f);
	}

    public void Show(int _hardPrice, bool _videoRevive, float _additionalTime)
    {
		// The collider is disabled before the already-open check, so repeated calls still leave it
		// off.
		GameController.instance.playerObj.carCollider.enabled = false;

        if (gameObject.activeInHierarchy)
            return;

		_TimeScale = 1f;
        hardPrice = _hardPrice;
        additionalTime = _additionalTime;

		_HardRevive.gameObject.SetActive(hardPrice > 0);
		_HardPrice.text = hardPrice.ToString();

		// The video option needs the caller's flag, a network connection and a cached rewarded
		// video.
		_VideoRevive.gameObject.SetActive (_videoRevive && Application.internetReachability != NetworkReachability.NotReachable && AdManager.Instance.IsRewardedVideoCached ());
        gameObject.SetActive(true);
        StartCoroutine(CountDown());
    }

	public void Show(float duration)
	{
		GameController.instance.playerObj.carCollider.enabled = false;

		if (gameObject.activeInHierarchy)
			return;	

		// Parsed as (story mode and stage won) or revive no longer allowed; in either case no
		// offer is shown.
		if (Global.isStoryMode && GameController.instance.StageWon || !CanRevive) {
			if (Global.playModeType == Global.PlayModeType.daily_race && KIllSwitch.dailyUpdate) {
				GameController.instance.FinishGame ();
			} else {
				GameInterface.instance.OpenResultWindow ();
			}
			
			return;
		}

		// Makes the countdown last about duration seconds: duration 10 gives 2, so there are fifty
		// 0.2-second waits.
		_TimeScale = duration / 5f;

		_HardPrice.gameObject.SetActive (true);
		// The price comes from stage data for the current stage, which is the same source
		// HardRevive charges from outside the daily-race case.
		_HardPrice.text = InGameTSVManager.instance.ReviveHardCost(StageController.s_currentStageID).ToString();

		// Outside story mode, only connectivity and a cached video matter; in story mode the stage
		// data must also allow a video revive.
		_VideoRevive.gameObject.SetActive (Application.internetReachability != NetworkReachability.NotReachable && AdManager.Instance.IsRewardedVideoCached () && (!Global.isStoryMode || (Global.isStoryMode && InGameTSVManager.instance.CanVideoRevive(StageController.s_currentStageID))));
		gameObject.SetActive(true);
		StartCoroutine(CountDown());
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void VideoRevive()
	{
		if (AdManager.blockUI)
			return;

		// The lock blocks double taps and makes HardRevive and SkipRevive return early until the
		// video callback clears it.
		AdManager.blockUI = true;
        CanRevive = false;

        // If no video is cached, the lock is released at once while CanRevive stays false.
        if (AdManager.Instance.IsRewardedVideoCached())
            {
                // Freezing time pauses gameplay and the countdown, because WaitForSeconds uses
                // scaled time; the callback sets the scale back to 1.
                Time.timeScale = 0f;
                Adunion4Unity.Instance.ShowVideoAd("14");

                AdVedioCallBack.Instance.SetCallback(videoReviveCallback);
        }
		else
			AdManager.blockUI = false;
	}

	public void HardRevive()
	{
		if (AdManager.blockUI)
			return;

        CanRevive = false;

        int cost = 0;

        // Daily races under the kill-switch flag use the price passed to Show(int, bool, float);
        // other modes read the stage's revive cost.
        if (Global.playModeType == Global.PlayModeType.daily_race && KIllSwitch.dailyUpdate)
        {
            cost = hardPrice;
        } else {
            cost = InGameTSVManager.instance.ReviveHardCost(StageController.s_currentStageID);
        }

        // An equal balance is enough: a balance of 10 covers a cost of 10.
        if (ShopManager.instance.GetMoney(ShopManager.CurrencyType.hard) >= cost)
		{
            ShopManager.instance.DebitBalance(cost, ShopManager.CurrencyType.hard);
			ExecuteRevive();
		}
		else
		{
			// Show Money needed for revive popup with exit popup logic
			_IsCounterPaused = true;
			// The counter stays paused until the popup closes by its button or Escape, and then
			// the close callback resumes it.
			_Popup.Show(Translations.Get("gameplay_noTime_revive_noCash"), Translations.Get("button_ok"), 
				() => 
				{
					_IsCounterPaused = true;
				},
				() => 
				{
					_IsCounterPaused = false;
				});
		}
	}

	void OnDisable()
	{
        if (!RewardedVideoClosedEventBool)
        {
            Time.timeScale = 1f;
            RewardedVideoClosedEventBool = false;
            AdManager.RewardedVideoClosedEvent -= ReviveAfterWatched;
        }
	}

    void ReviveAfterWatched(bool result)
    {
        RewardedVideoClosedEventBool = false;
        AdManager.blockUI = false;
        AdManager.RewardedVideoClosedEvent -= ReviveAfterWatched;

        Time.timeScale = 1f;

        if (!result)
            return;

        ResultWindow.s_IsAfterVideo = true;
        if (AdManager.Instance.gameCounter >= AdManager.Instance.gameCounterToShowAd)
            AdManager.Instance.gameCounter -= InGameTSVManager.instance.IngameMoveForward;

        ExecuteRevive();
    }

	void ExecuteRevive()
	{
        // Daily races under the kill-switch flag get the time passed to Show(int, bool, float);
        // other modes get the stage's revive time.
        if (Global.playModeType == Global.PlayModeType.daily_race && KIllSwitch.dailyUpdate)
        {
            GameController.instance.gameTime = additionalTime;
        }
        else {
            GameController.instance.gameTime = InGameTSVManager.instance.StageReviveTime(StageController.s_currentStageID);
        }
		GameInterface.instance.CloseResultWindow();
		GameInterface.instance.brokenGlass.SetActive(false);
		GameController.instance.gameOver = false;
		// Pause the game while the dashboard is counting down
		// until the game is about to begin again.
		GameController.instance.isPaused = true;
		GameController.instance.carResetting = true;
		GameController.instance.carCamera.speed = GameController.instance.playerObj.currentSpeed;
		GameController.instance.playerObj.isMoving = true;
		// ResetCar runs when the interface countdown ends, and that is what unpauses the game.
		GameInterface.instance.StartCounting(ResetCar);
		
		Hide();
	}

	void ResetCar()
	{
		// Clears the bay, game and multiplayer pause flags, then invokes RestartCar on the player
		// with no delay.
		BayController.s_InBay = false;
		GameController.instance.isPaused = false;
		Multiplayer.pause = false;
		GameController.instance.playerObj.Invoke("RestartCar", 0f);
	}


	void SkipRevive()
	{
		if (AdManager.blockUI)
			return;

		StopCoroutine(CountDown());
		if (Global.playModeType == Global.PlayModeType.daily_race && KIllSwitch.dailyUpdate)
		{
			GameController.instance.FinishGame();
		} else {
			GameInterface.instance.OpenResultWindow();
		}
		
		Hide();
	}

	/// <summary>
	/// Counts 5 down in 0.1 steps, each waiting 0.1 times _TimeScale seconds; the text is rounded
	/// to whole numbers, so 4.6 displays as 5.
	/// </summary>
	IEnumerator CountDown()
	{
		_IsCounterPaused = false;

		float counterValue = 5f;

		while(counterValue > 0)
		{			
			while (_IsCounterPaused)
				yield return new WaitForEndOfFrame();

			_CounterText.text = counterValue.ToString("0");
			yield return new WaitForSeconds(0.1f * (_TimeScale));
			counterValue -= 0.1f;
		}

		// When time runs out, the offer is skipped and the results window opens, or the game
		// finishes for daily races under the kill-switch flag.
		SkipRevive();
	}

    /// <summary>
    /// Invoked by the ad callback after the video: lifts the UI lock, restores the time scale and
    /// marks the result window as coming after a video, then revives.
    /// </summary>
    void videoReviveCallback()
    {
        RewardedVideoClosedEventBool = false;
        AdManager.blockUI = false;
        Time.timeScale = 1f;
        ResultWindow.s_IsAfterVideo = true;

        ExecuteRevive();
    }

}
