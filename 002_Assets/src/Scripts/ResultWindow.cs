/*
 * Shows the end-of-race results screen. It reads the finished run from GameController and other
 * singletons and turns distance, near misses, over100Time, one-wheel driving and wrong-way time
 * into cash. Outside story mode it credits that cash, and in every mode it reports stats, high
 * scores, leaderboards and achievements. The figures then count up in Update, one category after
 * another, driven by scorePhase. Button handlers go through InvokeAfterCounting, which cuts the
 * count short before running the action. Video and purchase callbacks queue a second payout
 * through AddTotalMoney, which Update plays over 16 frames and credits only when
 * creditMoneyBalance is set.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using MIVEFEN.Ads;

public class ResultWindow : MonoBehaviour
{
	public TextMesh moneyText;
	public TextMesh premiumText;
	public TextMesh scoreText;
	/// <summary>
	/// Each pair is a raw statistic label and the label for the cash that statistic earned.
	/// </summary>
	public TextMesh overallDistance, overallDistanceMoney;
	public TextMesh overtakes, overtakesMoney;
	public TextMesh over100, over100Money;
	public TextMesh wrongWay, wrongWayMoney;
	public TextMesh oneWheelMoney;
	public TextMesh endMoney;
	public TextMesh doubleMoney;
	public TextMesh twitReward;
	public GameObject highScore;
	public TextMesh videoText, twitterText, purchaseText, priceText;
	public TextMesh doubleVideoText;
	public TextMesh oneWheel;
	public GameObject videoButton, reviveButton, reviveNotActive, purchaseButton, twitterPopup, wrongWayPanel;

    [SerializeField]
    private GameObject restartButton, nextStageButton, shopButton;
    [SerializeField]
    private TextMesh iapText;

	/// <summary>
	/// Groups swapped when double cash is owned (the Ad pair, in UpdateDoubleMoney) or earned by
	/// video (the Watch pair, in afterWatch and videoResultCallback): the Active objects are hidden
	/// and the NoActive ones shown.
	/// </summary>
	public GameObject[] doubleAdActive, doubleAdNoActive, doubleWatchActive, doubleWatchNoActive;

	/// <summary>
	/// coinTop plays for purchased or owned double cash, coinMiddle after a rewarded video.
	/// </summary>
	public CoinController coinTop, coinMiddle, coinBottom;

	[SerializeField]
	private MissionUI _Mission;
	[SerializeField]
	private StageMissions stageMissions;

	/// <summary>
	/// Counting stages in the order Update walks them. Each money stage counts its figure up and
	/// hands over to the next. breakCounting jumps straight to the final figures. none means
	/// counting has finished or stopped, and only then does Escape leave the screen.
	/// </summary>
	enum ScorePhase
	{
		overallDistance,
		overtakes,
		over100,
		oneWheel,
		wrongWay,
		totalMoney,
		afterCounting,
		breakCounting,
		none
	}

	/// <summary>
	/// Idle until OnEnable or StartCounting sets it to overallDistance.
	/// </summary>
	ScorePhase scorePhase = ScorePhase.none;

	/// <summary>
	/// Figures currently shown for each stage; each rises from 0 toward its matching MoneyCount
	/// field and is clamped to it.
	/// </summary>
	float 	overallDistanceCurr,
			overtakesCurr,
			over100Curr,
			oneWheelCurr,
			wrongWayCurr,
			totalMoneyCurr;
	/// <summary>
	/// Running cash totals per category. They live on the instance, so when the window is enabled
	/// again OnEnable subtracts the stored value to find only the cash earned since.
	/// </summary>
	int  	overallDistanceMoneyCount,
			overtakesMoneyCount,
			over100MoneyCount,
			oneWheelMoneyCount,
			wrongWayMoneyCount,
			totalMoneyCount;

	/// <summary>
	/// Counting rate in units per second. Each category stage sets it to its target divided by a
	/// quarter of time, so every category lasts about 1.116 / 4 = 0.279 s whatever its size.
	/// </summary>
	float speed = 250;
	float time = 1.116f;

	/// <summary>
	/// Reset in OnEnable; grows in Update when a payout started by AddTotalMoney was flagged
	/// additional.
	/// </summary>
	int additionalMoney;

	/// <summary>
	/// Cash earned since the previous enable, per category; sessionTotalMoney is what gets credited
	/// outside story mode and written by LogToFile.
	/// </summary>
	int
		sessionDistanceMoney,
		sessionOvertakesMoney,
		sessionOver100Money,
		sessionOneWheelMoney,
		sessionWrongWayMoney,
		sessionTotalMoney;

	int sessionAdditionalMoney;

	/// <summary>
	/// Set once a rewarded video pays out; it makes the end of counting play the double-cash payout
	/// animation.
	/// </summary>
	bool doubleCash;
	/// <summary>
	/// Set by UpdateDoubleMoney when both offers or the bundle are owned; it stops BuyDoubleMoney
	/// from starting a purchase.
	/// </summary>
	bool doubleCashBought;
	/// <summary>
	/// Chosen by IAPSwitcher and used both for the price label and for Buy.
	/// </summary>
	ShopManager.PurchaseType purchaseType;

	/// <summary>
	/// Payout animation state read by Update. addingMoney runs it, creditMoneyBalance decides
	/// whether the amount is actually credited when it ends, and additionalMoneyCounting adds the
	/// amount to additionalMoney.
	/// </summary>
	bool 	addingMoney,
			creditMoneyBalance,
			additionalMoneyCounting;
	/// <summary>
	/// addingFrameCount is the number of frames a payout is spread over; moneyCount is the amount
	/// being paid out.
	/// </summary>
	int addingFrameCount,
		currentFrame,
		moneyCount;
	/// <summary>
	/// Soft balance captured in Awake, before this screen credits anything, so endMoney can show
	/// everything earned here as a difference.
	/// </summary>
	int startMoneyBalance;
	float addedMoney;

	/// <summary>
	/// Static flag reset in Awake and set true once a rewarded video has paid out.
	/// </summary>
	public static bool s_IsAfterVideo = false;

	/// <summary>
	/// Once true, checkInetStuff no longer hides the video button or replaces its label with the
	/// no-video text.
	/// </summary>
	bool doubleWatchActivated;

	/// <summary>
	/// Enabling the object runs OnEnable, which recomputes the cash and credits it.
	/// </summary>
	public void Show() { gameObject.SetActive(true); }

	/// <summary>
	/// Unity runs Awake before the first OnEnable, so the captured balance excludes the credit
	/// OnEnable makes.
	/// </summary>
	void Awake()
	{
		startMoneyBalance = (int)ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft);
		s_IsAfterVideo = false;
	}
	/// <summary>
	/// Start runs once, after the first OnEnable, so StartCounting sees the counts OnEnable
	/// computed. Later enables run only OnEnable, which sets the phase again.
	/// </summary>
	void Start()
	{
		doubleCash = false;
        doubleWatchActivated = false;
        StartCounting();
	}
    /// <summary>
    /// Picks the product the player still lacks. Double money owned without no-ads offers NoAds,
    /// and no-ads owned without double money offers DoubleMoney. Owning neither or both offers the
    /// bundle. OnEnable needs this before it reads the price.
    /// </summary>
    void IAPSwitcher()
    {
        if(PlayerPrefs.GetInt("doubleMoney", 0) == 1 && PlayerPrefs.GetInt("noAds", 0) == 0)
        {
            purchaseType = ShopManager.PurchaseType.NoAds;
        }
        else if (PlayerPrefs.GetInt("doubleMoney", 0) == 0 && PlayerPrefs.GetInt("noAds", 0) == 1)
        {
            purchaseType = ShopManager.PurchaseType.DoubleMoney;
        }
        else
        {
            purchaseType = ShopManager.PurchaseType.DoubleMoneyNoAds;
        }
    }

    /// <summary>
    /// Saves a per-mode high score outside story mode, posts scores and story stage times to
    /// leaderboards, and unlocks tiered achievements. Each tier chain is an if/else ladder from the
    /// top that also sets every lower tier, so one run can unlock several at once. For example, a
    /// max speed of 170 sets Speed166, Speed120 and Speed101.
    /// </summary>
    void CheckAchivementsAndLeaderboards()
    {
        if(!Global.isStoryMode)
        {
            if (Global.playModeType == Global.PlayModeType.one_line)
            {
                // The score is compared as stored and saved truncated to int; beating the saved
                // value also reveals the high score badge.
                if (GameController.instance.score > PlayerPrefs.GetInt("scoreOneWay", 0))
            	{
					PlayerPrefs.SetInt("scoreOneWay", (int)GameController.instance.score);
					highScore.SetActive(true);
				}

				if (GPSManager.instance.IsLoggedIn())
					GPSManager.instance.SetLeaderboard (GPSManager.LeaderboardType.OneWay, (int)GameController.instance.score);
            }
			else if (Global.playModeType == Global.PlayModeType.two_line)
            {
                if (GameController.instance.score > PlayerPrefs.GetInt("scoreTwoWay", 0))
            	{
					PlayerPrefs.SetInt("scoreTwoWay", (int)GameController.instance.score);
					highScore.SetActive(true);
				}

				if (GPSManager.instance.IsLoggedIn())
					GPSManager.instance.SetLeaderboard (GPSManager.LeaderboardType.TwoWay, (int)GameController.instance.score);
            }
        }

		// Any exception thrown while checking or posting the stage time is swallowed, so the
		// achievement checks below still run.
		try
		{
            // Posted only for a won story stage lasting over 25 s, with the stage ID shifted to a
            // 1-based number.
            if (GPSManager.instance.IsLoggedIn() && GameController. instance.StageWon && Global.isStoryMode && GameController.instance.raceTime > 25f)
            {
                GPSManager.instance.SetLeaderboardMultiplayer(StageController.s_currentStageID + 1, GameController.instance.raceTime, GarageController.selectedCarIndex, Multiplayer.local.power.Value);
            }
        }
		catch
		{

		}

		// All achievements are skipped when not logged in, and in free_mode and daily_race.
		if (GPSManager.instance.IsLoggedIn() && Global.playModeType != Global.PlayModeType.free_mode && Global.playModeType != Global.PlayModeType.daily_race)
		{
            if (GameController.instance.playerObj.maxSpeedInGame >= 205)
            {
                GPSManager.instance.SetAchevment (GPSManager.AchievmentType.Speed205);
                GPSManager.instance.SetAchevment (GPSManager.AchievmentType.Speed185);
                GPSManager.instance.SetAchevment (GPSManager.AchievmentType.Speed166);
                GPSManager.instance.SetAchevment (GPSManager.AchievmentType.Speed120);
                GPSManager.instance.SetAchevment (GPSManager.AchievmentType.Speed101);
            }
            else if (GameController.instance.playerObj.maxSpeedInGame >= 185)
            {
                GPSManager.instance.SetAchevment (GPSManager.AchievmentType.Speed185);
                GPSManager.instance.SetAchevment (GPSManager.AchievmentType.Speed166);
                GPSManager.instance.SetAchevment (GPSManager.AchievmentType.Speed120);
                GPSManager.instance.SetAchevment (GPSManager.AchievmentType.Speed101);
            }
            else if (GameController.instance.playerObj.maxSpeedInGame >= 166)
            {
                GPSManager.instance.SetAchevment (GPSManager.AchievmentType.Speed166);
                GPSManager.instance.SetAchevment (GPSManager.AchievmentType.Speed120);
                GPSManager.instance.SetAchevment (GPSManager.AchievmentType.Speed101);
            }
            else if (GameController.instance.playerObj.maxSpeedInGame >= 120)
            {
                GPSManager.instance.SetAchevment (GPSManager.AchievmentType.Speed120);
                GPSManager.instance.SetAchevment (GPSManager.AchievmentType.Speed101);
            }
            else if (GameController.instance.playerObj.maxSpeedInGame >= 101)
            {
                GPSManager.instance.SetAchevment (GPSManager.AchievmentType.Speed101);
            }

            // Overtakes
            if (GameController.instance.playerObj.overTaked >= 60)
            {
                GPSManager.instance.SetAchevment (GPSManager.AchievmentType.Overtakes60);
                GPSManager.instance.SetAchevment (GPSManager.AchievmentType.Overtakes40);
                GPSManager.instance.SetAchevment (GPSManager.AchievmentType.Overtakes20);
                GPSManager.instance.SetAchevment (GPSManager.AchievmentType.Overtakes5);
            }
            else if (GameController.instance.playerObj.overTaked >= 40)
            {
                GPSManager.instance.SetAchevment (GPSManager.AchievmentType.Overtakes40);
                GPSManager.instance.SetAchevment (GPSManager.AchievmentType.Overtakes20);
                GPSManager.instance.SetAchevment (GPSManager.AchievmentType.Overtakes5);
            }
            else if (GameController.instance.playerObj.overTaked >= 20)
            {
                GPSManager.instance.SetAchevment (GPSManager.AchievmentType.Overtakes20);
                GPSManager.instance.SetAchevment (GPSManager.AchievmentType.Overtakes5);
            }
            else if (GameController.instance.playerObj.overTaked >= 5)
            {
                GPSManager.instance.SetAchevment (GPSManager.AchievmentType.Overtakes5);
            }

            // Points
            if (GameController.instance.score >= 1000000)
            {
                GPSManager.instance.SetAchevment (GPSManager.AchievmentType.Points1000);
                GPSManager.instance.SetAchevment (GPSManager.AchievmentType.Points500);
                GPSManager.instance.SetAchevment (GPSManager.AchievmentType.Points250);
                GPSManager.instance.SetAchevment (GPSManager.AchievmentType.Points150);
                GPSManager.instance.SetAchevment (GPSManager.AchievmentType.Points80);
                GPSManager.instance.SetAchevment (GPSManager.AchievmentType.Points55);
                GPSManager.instance.SetAchevment (GPSManager.AchievmentType.Points25);
                GPSManager.instance.SetAchevment (GPSManager.AchievmentType.Points10);
            }
            else if (GameController.instance.score >= 500000)
            {
                GPSManager.instance.SetAchevment (GPSManager.AchievmentType.Points500);
                GPSManager.instance.SetAchevment (GPSManager.AchievmentType.Points250);
                GPSManager.instance.SetAchevment (GPSManager.AchievmentType.Points150);
                GPSManager.instance.SetAchevment (GPSManager.AchievmentType.Points80);
                GPSManager.instance.SetAchevment (GPSManager.AchievmentType.Points55);
                GPSManager.instance.SetAchevment (GPSManager.AchievmentType.Points25);
                GPSManager.instance.SetAchevment (GPSManager.AchievmentType.Points10);
            }
            else if (GameController.instance.score >= 250000)
            {
                GPSManager.instance.SetAchevment (GPSManager.AchievmentType.Points250);
                GPSManager.instance.SetAchevment (GPSManager.AchievmentType.Points150);
                GPSManager.instance.SetAchevment (GPSManager.AchievmentType.Points80);
                GPSManager.instance.SetAchevment (GPSManager.AchievmentType.Points55);
                GPSManager.instance.SetAchevment (GPSManager.AchievmentType.Points25);
                GPSManager.instance.SetAchevment (GPSManager.AchievmentType.Points10);
            }
            else if (GameController.instance.score >= 150000)
            {
                GPSManager.instance.SetAchevment (GPSManager.AchievmentType.Points150);
                GPSManager.instance.SetAchevment (GPSManager.AchievmentType.Points80);
                GPSManager.instance.SetAchevment (GPSManager.AchievmentType.Points55);
                GPSManager.instance.SetAchevment (GPSManager.AchievmentType.Points25);
                GPSManager.instance.SetAchevment (GPSManager.AchievmentType.Points10);
            }
            else if (GameController.instance.score >= 80000)
            {
                GPSManager.instance.SetAchevment (GPSManager.AchievmentType.Points80);
                GPSManager.instance.SetAchevment (GPSManager.AchievmentType.Points55);
                GPSManager.instance.SetAchevment (GPSManager.AchievmentType.Points25);
                GPSManager.instance.SetAchevment (GPSManager.AchievmentType.Points10);
            }
            else if (GameController.instance.score >= 55000)
            {
                GPSManager.instance.SetAchevment (GPSManager.AchievmentType.Points55);
                GPSManager.instance.SetAchevment (GPSManager.AchievmentType.Points25);
                GPSManager.instance.SetAchevment (GPSManager.AchievmentType.Points10);
            }
            else if (GameController.instance.score >= 25000)
            {
                GPSManager.instance.SetAchevment (GPSManager.AchievmentType.Points25);
                GPSManager.instance.SetAchevment (GPSManager.AchievmentType.Points10);
            }
            else if (GameController.instance.score >= 10000)
            {
                GPSManager.instance.SetAchevment (GPSManager.AchievmentType.Points10);
            }

            // Speed 130
            if (GameController.instance.playerObj.overTakedOver130 >= 35)
            {
                GPSManager.instance.SetAchevment (GPSManager.AchievmentType.Overtakes15Speed130);
                GPSManager.instance.SetAchevment (GPSManager.AchievmentType.Overtakes35Speed130);
            }
            else if (GameController.instance.playerObj.overTakedOver130 >= 15)
            {
                GPSManager.instance.SetAchevment (GPSManager.AchievmentType.Overtakes15Speed130);
            }

            // Speed 170
            if (GameController.instance.playerObj.overTakedOver170 >= 25)
            {
                GPSManager.instance.SetAchevment (GPSManager.AchievmentType.Overtakes25Speed170);
                GPSManager.instance.SetAchevment (GPSManager.AchievmentType.Overtakes10Speed170);
            }
            else if (GameController.instance.playerObj.overTakedOver170 >= 10)
            {
                GPSManager.instance.SetAchevment (GPSManager.AchievmentType.Overtakes10Speed170);
            }

            // Speed 205
            if (GameController.instance.playerObj.overTakedOver205 >= 30)
            {
                GPSManager.instance.SetAchevment (GPSManager.AchievmentType.Overtakes30Speed205);
                GPSManager.instance.SetAchevment (GPSManager.AchievmentType.Overtakes5Speed205);
            }
            else if (GameController.instance.playerObj.overTakedOver205 >= 5)
            {
                GPSManager.instance.SetAchevment (GPSManager.AchievmentType.Overtakes5Speed205);
            }
		}
	}

	/// <summary>
	/// Runs the full results setup on every enable. The steps depend on each other in order:
	/// product choice before the price, the cash figures before the credit and the double-cash
	/// label, and both before counting starts.
	/// </summary>
	void OnEnable()
    {
        IAPSwitcher();

		// The next-stage button appears only for a won story stage whose ID is below 59; otherwise
		// restart is shown instead.
		if (Global.isStoryMode && GameController.instance.StageWon && StageController.s_currentStageID < 59)
		{
			nextStageButton.SetActive(true);
			restartButton.SetActive(false);
		}
		else
		{
            if (nextStageButton)
                nextStageButton.SetActive(false);
            if (restartButton)
                restartButton.SetActive(true);
		}

        // Placed after the button choice so that, during the menu tutorial, next stage and shop
        // stay hidden whatever was chosen above.
        if (PlayerPrefs.GetInt("MenuTutorialProgress") == 1)
        {
            nextStageButton.SetActive(false);
            shopButton.SetActive(false);
        }

        priceText.text = ShopManager.instance.GetPrice(this.purchaseType);

        additionalMoney = 0;

		// Video and revive start hidden behind the no-video text until checkInetStuff finds a
		// cached video.
		videoButton.SetActive(false);
		reviveButton.SetActive(false);
		reviveNotActive.SetActive(true);
		videoText.text = Translations.Get("summaryMenu_noVideoAvaible");
		videoText.gameObject.SetActive(true);

        // Adds to lifetime stats. Distance is shown in metres below, so dividing by 1000 records
        // it in thousands.
        Global.AddToScore("distanceTravelled", GameController.instance.distanceTravelled / 1000f);
        Global.AddToScore("nearMisses", GameController.instance.playerObj.overTaked);
        Global.AddToScore("crashesTotal", GameController.instance.crashes);
		Global.UpdateScore("maxSpeed", GameController.instance.playerObj.maxSpeedInGame);

		CheckAchivementsAndLeaderboards();

		scoreText.text = ((int)GameController.instance.score).ToString();
		overallDistance.text = GameController.instance.distanceTravelled.ToString() + " m";
		over100.text = GameInterface.ChangeFloat(GameController.instance.over100Time, 2).ToString() + " s";
		overtakes.text = GameController.instance.playerObj.overTaked.ToString();
		wrongWay.text = GameInterface.ChangeFloat(GameController.instance.oppositeDirectionTime, 2).ToString() + " s";
		oneWheel.text = OneWheelDrivingButton.s_DistanceTravelled.ToString("F0") + " m";

        // In story mode the stat rows are restacked downward in 40-unit steps from the overtakes
        // row, and rows covered by a mission are hidden. With no such missions in two_line mode,
        // overtakes stays at y, one-wheel moves to y-40, wrong way to y-80, and the first mission
        // row goes to y-120.
        if (Global.isStoryMode)
        {
            Vector3 curPos = overtakes.transform.parent.position;
            Vector3 diff = new Vector3 (0, -40, 0);

            bool nmMission = false;
            bool onewheelMission = false;
            bool wrongwayMission = false;
            // Flags which statistics already have a mission, so their plain rows can be dropped.
            foreach (StageMission mission in StageController.Current.AvailableMissions)
            {
                if (mission.Type == MissionType.NM)
                    nmMission = true;
                else if (mission.Type == MissionType.ONE_WHEEL)
                    onewheelMission = true;
                else if (mission.Type == MissionType.WRONG_WAY)
                    wrongwayMission = true;
            }

            // Hiding OW, NM and WW statistics for Story Mode
            if (nmMission == true)
                overtakes.transform.parent.gameObject.SetActive (false);
            else
                curPos += diff;

            if (onewheelMission == true)
                oneWheel.transform.parent.gameObject.SetActive (false);
            else
            {
                oneWheel.transform.parent.position = curPos;
                curPos += diff;
            }

            // The wrong-way row is only placed or hidden in two_line mode.
            if (Global.playModeType == Global.PlayModeType.two_line)
            {
                if (wrongwayMission == true)
                    wrongWay.transform.parent.gameObject.SetActive (false);
                else
                {
                    wrongWay.transform.parent.gameObject.SetActive (true);
                    wrongWay.transform.parent.position = curPos;
                    curPos += diff;
                }
            }

            int missionNumber = 0;
            foreach (StageMission mission in StageController.Current.AvailableMissions)
            {
                // Each mission row is a copy of the _Mission template, placed in the next slot
                // under the stats container. It shows the summary name on one line in upper case
                // and the sprite indexed by mission type.
                MissionUI missionUI = Instantiate(_Mission) as MissionUI;
                missionUI.transform.SetParent (oneWheel.transform.parent.parent);
                missionUI.transform.position = curPos;

                curPos += diff;

                missionUI.Set(mission.MissionNameSummary.Replace(Environment.NewLine, " ").ToUpper(),
                                        mission.Condition,
                                        mission.Progress,
                                        stageMissions.missionSprites[(int)mission.Type]);
                missionUI.gameObject.SetActive(true);
                missionNumber++;
            }
        }

		// This is the balance before this session's credit below; the label is refreshed when
		// counting ends.
		int money = (int)ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft);
		moneyText.text = money.ToString();
		if (premiumText != null)
			premiumText.text = ShopManager.instance.GetMoney(ShopManager.CurrencyType.hard).ToString();

        // One-wheel metres are removed before dividing by the stage's cash distance. Example: 5300
        // m driven, 300 m on one wheel and a cash distance of 50 give 100; with 60 already counted
        // earlier, the session gets 40.
        sessionDistanceMoney = (int)((GameController.instance.distanceTravelled - OneWheelDrivingButton.s_DistanceTravelled) / InGameTSVManager.instance.CashDistance(StageController.s_currentStageID)) - overallDistanceMoneyCount;
        overallDistanceMoneyCount = (int)((GameController.instance.distanceTravelled - OneWheelDrivingButton.s_DistanceTravelled) / InGameTSVManager.instance.CashDistance(StageController.s_currentStageID));

        // Rate is the stage rate plus the car bonus minus 1. Example: a stage rate of 10 and a
        // bonus of 1.2 give 10.2, so 25 near misses give 255.
        float cashRate = InGameTSVManager.instance.CashNearMiss(StageController.s_currentStageID) + GarageController.CurrentCarInfo.nearMissBonus - 1f;
        sessionOvertakesMoney = (int)(GameController.instance.playerObj.overTaked * cashRate) - overtakesMoneyCount;
        overtakesMoneyCount = (int)(GameController.instance.playerObj.overTaked * cashRate);

        cashRate = InGameTSVManager.instance.CashFast(StageController.s_currentStageID) + GarageController.CurrentCarInfo.speedingBonus - 1f;
        sessionOver100Money = (int)(GameController.instance.over100Time * cashRate) - over100MoneyCount;
        over100MoneyCount = (int)(GameController.instance.over100Time * cashRate);

        // One-wheel cash is taken as a total from OneWheelDrivingButton, since its distance was
        // left out of the distance cash above.
        sessionOneWheelMoney = OneWheelDrivingButton.TotalMoney - oneWheelMoneyCount;
        oneWheelMoneyCount = OneWheelDrivingButton.TotalMoney;

        cashRate = InGameTSVManager.instance.CashWrongWay(StageController.s_currentStageID) + GarageController.CurrentCarInfo.wrongWayBonus - 1f;
        sessionWrongWayMoney = (int)(GameController.instance.oppositeDirectionTime * cashRate) - wrongWayMoneyCount;
        wrongWayMoneyCount = (int)(GameController.instance.oppositeDirectionTime * cashRate);

        // The session total is what this enable earned, while totalMoneyCount is the running total
        // that the count-up animates to.
        sessionTotalMoney = sessionDistanceMoney + sessionOvertakesMoney + sessionOver100Money + sessionOneWheelMoney + sessionWrongWayMoney;
        totalMoneyCount = overallDistanceMoneyCount + overtakesMoneyCount + over100MoneyCount + oneWheelMoneyCount + wrongWayMoneyCount;

		// Only outside story mode is cash credited here. Experience is awarded before the owned
		// double-money doubling, so it uses the undoubled amount.
		if (!Global.isStoryMode)
		{
			int moneyToPlayer = sessionTotalMoney;
			PlayerLevelManager.Instance.AddExpForCashMode (StageController.s_currentStageID, moneyToPlayer);

			if (PlayerPrefs.GetInt("doubleMoney", 0) == 1 || PlayerPrefs.GetInt("doubleMoneyNoAds", 0) == 1)
			{
				// Doubling covers the credit, the animated total and the session total alike.
				moneyToPlayer *= 2;
				totalMoneyCount *= 2;
				sessionTotalMoney *= 2;
			}

			ShopManager.instance.CreditBalance (moneyToPlayer);
		}



		// Called after the doubling so that the double-cash label quotes the final total.
		UpdateDoubleMoney();

        if (!Global.isStoryMode)
        {
		    if (Global.playModeType == Global.PlayModeType.two_line)
			    wrongWayPanel.SetActive(true);
		    else
			    wrongWayPanel.SetActive(false);
        }
	    // Starts counting and polls ad and network state after 0.1 s, then every 5 s.
	    scorePhase = ScorePhase.overallDistance;

		InvokeRepeating ("checkInetStuff", 0.1f, 5);
    }

    /// <summary>
    /// Stacks mission rows upward from the bottom, 70 units apart, under the template's parent.
    /// With three missions, the first sits at -140, the second at -70 and the third at 0.
    /// </summary>
    void ShowMissions()
    {
        int objectivesCount = StageController.Current.AvailableMissions.Length;

        int counter = 0;
        foreach(StageMission mission in StageController.Current.AvailableMissions)
		{
			MissionUI missionUI = Instantiate(_Mission) as MissionUI;
			missionUI.transform.SetParent (_Mission.transform.parent);
            missionUI.transform.localPosition = new Vector3(0f, -70 * (objectivesCount - counter - 1), 0f);
            missionUI.Set(mission.MissionName.Replace(Environment.NewLine, " ").ToUpper(),
									mission.Condition,
									mission.Progress,
									stageMissions.missionSprites[(int)mission.Type]);
			missionUI.gameObject.SetActive(true);
            ++counter;
		}
    }
    
    /// <summary>
    /// Builds one log block with car, distance to two decimals, difficulty, race duration, session
    /// cash, grouped points and near misses, then a dashed separator.
    /// </summary>
    void LogToFile()
    {
        string entry = "Car ID = " + PlayerCarControl.carID + "\n" + "Distance = " + GameController.instance.distanceTravelled.ToString("F2") + "\n" +
            "Difficulty = " + InGameTSVManager.Difficulty.CurrentDifficulty + "\n" +
            "Time = " + Logger.Instance.RaceDuration + "\n" + "Cash = " + sessionTotalMoney + "\n" + "Points = " + GameController.instance.score.ToString("N0") + "\n" +
            "Near Misses = " + GameController.instance.playerObj.overTaked.ToString("N0") + "\n----------------------\n";
        Logger.Instance.Log(entry);
    }

    /// <summary>
    /// Sets the double-cash offer label from the owned flags. When both are owned or the bundle is
    /// owned, it swaps the ad objects and sets doubleCashBought. Outside story mode it also writes
    /// the button text with twice totalMoneyCount, so 150 shows as 300.
    /// </summary>
    void UpdateDoubleMoney()
    {
        doubleMoney.text = Translations.Get("summaryMenu_doubleCashForever");

        if(PlayerPrefs.GetInt("doubleMoney", 0) == 1 && PlayerPrefs.GetInt("noAds", 0) == 0)
        {
            doubleMoney.text = "NO ADS FOREVER";
        }
        else if (PlayerPrefs.GetInt("doubleMoney", 0) == 0 && PlayerPrefs.GetInt("noAds", 0) == 1)
        {
            doubleMoney.text = "DOUBLE CASH FOREVER";
        }
        else if (PlayerPrefs.GetInt("doubleMoney", 0) == 1 && PlayerPrefs.GetInt("noAds", 0) == 1 || PlayerPrefs.GetInt("doubleMoneyNoAds", 0) == 1)
		{
			for (int i = 0 ; i < doubleAdActive.Length; i ++)
				doubleAdActive[i].SetActive(false);
			for (int i = 0 ; i < doubleAdNoActive.Length; i ++)
				doubleAdNoActive[i].SetActive(true);
			doubleCashBought = true;
		}
		if (!Global.isStoryMode)
		{
			doubleVideoText.text = Translations.Get("button_getDoubleCash_new") + " " + (totalMoneyCount * 2).ToString("N0") + "<quad material=1 size=65/>";
		}
	}

    /// <summary>
    /// In story mode the doubling is passed to StageSummary.DoubleMoney and nothing is animated
    /// here. Otherwise it arms the payout that Update plays; the money is credited only if
    /// creditMoneyBalance was set beforehand.
    /// </summary>
    void AddTotalMoney(int money, bool additional = false)
    {
		if ( Global.isStoryMode )
		{
			StageSummary summary = FindObjectOfType<StageSummary>();
			summary.DoubleMoney();
			return;
		}

        addingMoney = true;
        addingFrameCount = 16;
        moneyCount = money;
        addedMoney = 0;
        additionalMoneyCounting = additional;
    }

	/// <summary>
	/// Registered by Buy as the shop's success action. It marks the payout for crediting, so the
	/// running total is paid again and the offer label and objects update.
	/// </summary>
	void OnPurchaseSuccesed()
	{
		creditMoneyBalance = true;
		AddTotalMoney(totalMoneyCount, false);
		UpdateDoubleMoney();
		coinTop.StartAnimation();
		SoundManager.instance.PlayCoin2Sound();
	}

    /// <summary>
    /// Resets the displayed figures and restarts counting from distance. It relies on
    /// overallDistanceMoneyCount being filled in by OnEnable.
    /// </summary>
    public void StartCounting()
    {
        scorePhase = ScorePhase.overallDistance;
        overallDistanceCurr = 0;
        overtakesCurr = 0;
        over100Curr = 0;
        oneWheelCurr = 0;
        wrongWayCurr = 0;
        totalMoneyCurr = 0;

        // Example: 100 coins over 1.116 / 4 = 0.279 s gives a speed of about 358 per second.
        speed = overallDistanceMoneyCount / (time / 4);
    }

	/// <summary>
	/// Polled by InvokeRepeating. Without internet it hides video, revive and purchase and shows
	/// the no-internet text. With internet it enables purchase and shows video or revive depending
	/// on whether a rewarded video is ready.
	/// </summary>
	void checkInetStuff()
	{	
		
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			videoButton.SetActive (false);
			reviveButton.SetActive (false);
			reviveNotActive.SetActive (true);
			videoText.text = LocalizationManager.GetText("no_internet");
			videoText.gameObject.SetActive (true);
			purchaseButton.SetActive (false);
			purchaseText.gameObject.SetActive (true);

            if (iapText)
                iapText.text = LocalizationManager.GetText("no_internet");
		}
		else
		{
            purchaseButton.SetActive (true);
            purchaseText.gameObject.SetActive (false);

            // Both the cached video and a live connection are needed before the video button is
            // offered.
            if(!AdManager.Instance.IsRewardedVideoCached() || !Connectivity.IsInternetConnected())
			{
				if (!doubleWatchActivated)
				{
					videoButton.SetActive (false);
					videoText.text = Translations.Get("summaryMenu_noVideoAvaible");
					videoText.gameObject.SetActive (true);
				}
				reviveButton.SetActive (false);
				reviveNotActive.SetActive (true);
			}
			else
			{
				// Polling stops once a video is ready; afterWatch and videoResultCallback start it
				// again.
				CancelInvoke("checkInetStuff");
				videoButton.SetActive (true);
				// Revive is also gated on ReviveWindow.CanRevive and is never offered in
				// time_challenge mode.
				if (ReviveWindow.CanRevive && Global.playModeType != Global.PlayModeType.time_challenge)
				{
					reviveButton.SetActive (true);
					reviveNotActive.SetActive (false);
				}
				videoText.gameObject.SetActive (false);
			}
		}

	}

	void Update()
    {
        // Escape leaves to the garage only after counting has finished and while no loading window
        // is showing.
        if (scorePhase == ScorePhase.none && Input.GetKeyDown (KeyCode.Escape) && !GameInterface.instance.loadingWindow.activeSelf)
        {
            Garage();
        }

		// Pays moneyCount out in equal frame steps. Example: 320 over 16 frames adds 20 per frame
		// and finishes on frame 16, when the credit, the additional tally and the balance labels
		// are applied.
		if (addingMoney)
		{
			addedMoney += (float) moneyCount / (float) addingFrameCount;

			if (addedMoney >= moneyCount)
			{
				addedMoney = moneyCount;
				addingMoney = false;

				if (additionalMoneyCounting)
					additionalMoney += moneyCount;

				if (creditMoneyBalance)
				{
					ShopManager.instance.CreditBalance(moneyCount);
					creditMoneyBalance = false;
				}

				moneyText.text = ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft).ToString();

				if (premiumText != null)
					premiumText.text = ShopManager.instance.GetMoney(ShopManager.CurrencyType.hard).ToString();

				addedMoney = 0;
			}
			
			// Shows everything earned on this screen as the current soft balance minus the balance
			// captured in Awake.
			endMoney.text = ((int)(ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft)) - startMoneyBalance).ToString();
		}

		// Each category stage adds deltaTime times speed, clamps at its target, then switches to
		// the next stage and its speed. A target of 0 is reached in the first frame.
		if (scorePhase == ScorePhase.overallDistance)
        {
            overallDistanceCurr += Time.deltaTime * speed;
            if (overallDistanceCurr >= overallDistanceMoneyCount)
            {
                overallDistanceCurr = overallDistanceMoneyCount;
                scorePhase = ScorePhase.overtakes;
                speed = overtakesMoneyCount / (time / 4);
            }
            overallDistanceMoney.text = ((int)overallDistanceCurr).ToString();
        }
        else if (scorePhase == ScorePhase.overtakes)
        {
            overtakesCurr += Time.deltaTime * speed;
            if (overtakesCurr >= overtakesMoneyCount)
            {
                overtakesCurr = overtakesMoneyCount;
                scorePhase = ScorePhase.over100;
                speed = over100MoneyCount / (time / 4);
            }
            overtakesMoney.text = ((int)overtakesCurr).ToString();
        }
        else if (scorePhase == ScorePhase.over100)
        {
            over100Curr += Time.deltaTime * speed;
            if (over100Curr >= over100MoneyCount)
            {
                over100Curr = over100MoneyCount;
                scorePhase = ScorePhase.oneWheel;
                speed = oneWheelMoneyCount / (time / 4);
            }
            over100Money.text = ((int)over100Curr).ToString();
        }
        else if (scorePhase == ScorePhase.oneWheel)
        {
            oneWheelCurr += Time.deltaTime * speed;
            if (oneWheelCurr >= oneWheelMoneyCount)
            {
                oneWheelCurr = oneWheelMoneyCount;
                scorePhase = ScorePhase.wrongWay;
                speed = wrongWayMoneyCount / (time / 4);
            }
            oneWheelMoney.text = ((int)oneWheelCurr).ToString();
        }
        else if (scorePhase == ScorePhase.wrongWay)
        {
            wrongWayCurr += Time.deltaTime * speed;
            if (wrongWayCurr >= wrongWayMoneyCount)
            {
                wrongWayCurr = wrongWayMoneyCount;
                scorePhase = ScorePhase.totalMoney;

				// The total stage's speed is set so that counting finishes together with the coin
				// sound started here.
				speed = totalMoneyCount / SoundManager.instance.GetCoinSoundLength();
                    SoundManager.instance.PlayCoinSound();
            }
            wrongWayMoney.text = ((int)wrongWayCurr).ToString();
        }
        else if (scorePhase == ScorePhase.totalMoney)
        {
            totalMoneyCurr += Time.deltaTime * speed;
            if (totalMoneyCurr >= totalMoneyCount)
            {
                totalMoneyCurr = totalMoneyCount;

                moneyText.text = ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft).ToString();

                if (premiumText != null)
                    premiumText.text = ShopManager.instance.GetMoney(ShopManager.CurrencyType.hard).ToString();

                scorePhase = ScorePhase.none;

                endMoney.text = totalMoneyCount.ToString();
				// Owned double money or a watched video replays the payout animation with the
				// session total once the count is complete.
				if (PlayerPrefs.GetInt("doubleMoneyNoAds", 0) == 1 || PlayerPrefs.GetInt("doubleMoney", 0) == 1 || doubleCash)
				{
					AddTotalMoney(sessionTotalMoney);
					coinTop.StartAnimation();
					SoundManager.instance.PlayCoin2Sound();
				}
            }
        }
		else if (scorePhase == ScorePhase.breakCounting)
		{
            overallDistanceMoney.text = overallDistanceMoneyCount.ToString();
            overtakesMoney.text = overtakesMoneyCount.ToString();
            over100Money.text = over100MoneyCount.ToString();
            wrongWayMoney.text = wrongWayMoneyCount.ToString();
            oneWheelMoney.text = oneWheelMoneyCount.ToString();
            scorePhase = ScorePhase.none;

			if (PlayerPrefs.GetInt("doubleMoney", 0) == 1 || PlayerPrefs.GetInt("doubleMoneyNoAds", 0) == 1 || doubleCash)
			{
				AddTotalMoney(totalMoneyCount);
				coinTop.StartAnimation();
				SoundManager.instance.PlayCoin2Sound();
			}
		}
    }

    /// <summary>
    /// If counting is still running it is switched to breakCounting, so the next Update shows the
    /// final figures. The rater is allowed only outside the menu tutorial, and the in-game ad is
    /// allowed only when the rater was not shown.
    /// </summary>
    public void GoToMenu(Action FirstMenu)
    {
		if (scorePhase != ScorePhase.none)
			scorePhase = ScorePhase.breakCounting;

        if (PlayerPrefs.GetInt("MenuTutorialProgress", 0) == 1)
        {
            Global.canShowRater = false;
        }
        else
        {
            Global.canShowRater = true;
        }
        Global.showInGameAd = !RaterManager.instance.TryShowing();

        FirstMenu();
        MultiplayerStage.RefreshUI();
    }

    /// <summary>
    /// Ignored while an ad blocks the UI. A won story stage below ID 59 is advanced before leaving,
    /// and the menu opens in story mode with no online session or tier selected.
    /// </summary>
    public void StageSelect()
    {
        if (AdManager.blockUI)
            return;

        Global.StageSelectFirst = true;
		
		if (GameController.instance.StageWon && Global.isStoryMode && StageController.s_currentStageID < 59)
			StageController.CreateNextStageFromCurrent();

        Multiplayer.online = null;
        MultiplayerStage.SelectedTier = -1;
        Multiplayer.isStoryMode = true;
        GoToMenu(GarageEnd);
    }

    /// <summary>
    /// SelectedTier is cleared before GoToMenu and then set to the next stage number. GarageEnd
    /// only starts an asynchronous load, so this later value is the one left in place.
    /// </summary>
    public void Garage()
    {
        if (AdManager.blockUI)
            return;

        MultiplayerStage.SelectedTier = -1;
		if (GameController.instance.StageWon && Global.isStoryMode && StageController.s_currentStageID < 59)
			StageController.CreateNextStageFromCurrent();
        GoToMenu(GarageEnd);
        MultiplayerStage.SelectedTier = StageController.s_currentStageID + 1;
    }

    /// <summary>
    /// Clears the leaderboard cache, names MainMenu in Global.sceneToLoad and starts loading the
    /// loader scene asynchronously.
    /// </summary>
    void GarageEnd()
    {
        GPSManager.instance.ResetCache();
        Global.sceneToLoad = "MainMenu";
        Global.loadingOperation = SceneManager.LoadSceneAsync("loader_scene");
    }

    /// <summary>
    /// If counting is running, it forces breakCounting and waits 0.5 s so the final figures and any
    /// payout start before the action. Otherwise the action runs at once. The action is named by
    /// string, so renaming a target method breaks it without a compile error.
    /// </summary>
    void InvokeAfterCounting(string action)
    {
        float delay = 0;
        if (scorePhase != ScorePhase.none)
        {
            scorePhase = ScorePhase.breakCounting;
            delay = .5f;
        }
        Invoke(action, delay);
    }

    void Restart()
    {
        InvokeAfterCounting("RestartGame");
    }

    void RestartGame()
    {
        GameInterface.instance.Restart();
    }

    void OpenNextStage()
    {
        InvokeAfterCounting("NextStage");
    }

    /// <summary>
    /// Creates the next stage and then restarts. Counting has already stopped by this point, so the
    /// restart carries no delay.
    /// </summary>
    void NextStage()
    {
		StageController.CreateNextStageFromCurrent();

		Restart();
    }

    /// <summary>
    /// A purchase is started only when the UI is not blocked by an ad and the double-cash offer is
    /// not already owned.
    /// </summary>
    void BuyDoubleMoney()
    {
        if (AdManager.blockUI)
            return;

        if (!doubleCashBought)
        InvokeAfterCounting("Buy");
    }

    /// <summary>
    /// The success callback is set before Buy so that the callback is in place when the purchase
    /// completes.
    /// </summary>
    void Buy()
    {
		ShopManager.instance.succesAction = OnPurchaseSuccesed;
        ShopManager.instance.Buy(this.purchaseType);
    }

    void WatchDoubleMoney()
    {
        if (AdManager.blockUI)
            return;

        InvokeAfterCounting("Watch");
    }


void ShareScore()
    {
        InvokeAfterCounting("Share");
    }

    void Share()
    {
        Adunion4Unity.Instance.FbShare();
    }

    void GoToGarage()
    {
        GameInterface.instance.OpenGarage();
    }

    void OpenShop()
    {
        if (AdManager.blockUI)
            return;

        InvokeAfterCounting("GoToShop");
    }

    void GoToShop()
    {
        GameInterface.instance.OpenShop();
    }

	/// <summary>
	/// Availability is checked again because InvokeAfterCounting may have delayed this call. Game
	/// time is paused and the UI blocked until videoResultCallback restores both.
	/// </summary>
	void Watch()
	{
		if (AdManager.Instance.IsRewardedVideoCached() && Connectivity.IsInternetConnected())
		{
			Time.timeScale = 0;
			AdManager.blockUI = true;

			Adunion4Unity.Instance.ShowVideoAd("14");
		    AdVedioCallBack.Instance.SetCallback (videoResultCallback);
		}
	}

    /// <summary>
    /// Restores time and UI and unsubscribes from the close event. Only a successful result pays
    /// out the running total again, swaps the watch objects and resumes polling.
    /// </summary>
    void afterWatch(bool result)
    {
        AdManager.blockUI = false;
        Time.timeScale = 1;
        AdManager.RewardedVideoClosedEvent -= afterWatch;

		if (!result)
			return;

        // When the game counter has reached the ad threshold, it is lowered by IngameMoveForward.
        if(AdManager.Instance.gameCounter >= AdManager.Instance.gameCounterToShowAd)
        {
            AdManager.Instance.gameCounter -= InGameTSVManager.instance.IngameMoveForward;
        }

		creditMoneyBalance = true;
		s_IsAfterVideo = true;
        AddTotalMoney(totalMoneyCount, false);
        doubleCash = true;
		for (int i = 0 ; i < doubleWatchActive.Length; i ++)
			doubleWatchActive[i].SetActive(false);
		for (int i = 0 ; i < doubleWatchNoActive.Length; i ++)
			doubleWatchNoActive[i].SetActive(true);
        doubleWatchActivated = true;
		
		InvokeRepeating ("checkInetStuff", 0.1f, 5);
        coinMiddle.StartAnimation();
        SoundManager.instance.PlayCoin2Sound();
    }

	/// <summary>
	/// Callback given to AdVedioCallBack by Watch. It does the same as afterWatch but without a
	/// result check, so every call pays out.
	/// </summary>
	void videoResultCallback()
	{
		AdManager.blockUI = false;
        Time.timeScale = 1;
        AdManager.RewardedVideoClosedEvent -= afterWatch;

        if(AdManager.Instance.gameCounter >= AdManager.Instance.gameCounterToShowAd)
        {
            AdManager.Instance.gameCounter -= InGameTSVManager.instance.IngameMoveForward;
        }

		creditMoneyBalance = true;
		s_IsAfterVideo = true;
        AddTotalMoney(totalMoneyCount, false);
        doubleCash = true;
		for (int i = 0 ; i < doubleWatchActive.Length; i ++)
			doubleWatchActive[i].SetActive(false);
		for (int i = 0 ; i < doubleWatchNoActive.Length; i ++)
			doubleWatchNoActive[i].SetActive(true);
        doubleWatchActivated = true;
		
		InvokeRepeating ("checkInetStuff", 0.1f, 5);
        coinMiddle.StartAnimation();
        SoundManager.instance.PlayCoin2Sound();
	}
}
