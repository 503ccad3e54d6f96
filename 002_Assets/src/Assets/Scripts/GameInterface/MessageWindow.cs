/*
 * Shows the end-of-stage summary when the object is enabled. It sets the result text and picks a
 * first-time or repeat reward by comparing the new star count with the stored one. It adds
 * overtake, one-wheel and wrong-way bonuses to that reward, credits soft currency, and opens the
 * singleplayer or multiplayer panel. In story mode it also grants experience. The scorePhase field
 * drives Update: counting animates the total, afterCounting shows the buttons once, and none lets
 * Escape return to the garage.
 */
using UnityEngine;

public class StageSummary : MonoBehaviour {

	public TextMesh moneyText;
	public TextMesh totalMoney;
	public TextMesh message;

	public GameObject[] buttons;
	/// <summary>
	/// Amount added to the shown total per second while counting. It is set in StartCounting.
	/// </summary>
	private float speed;
	private float totalMoneyCurr;
	private int totalMoneyCount;

	private enum ScorePhase {
		counting,
		afterCounting,
		none

	}
	private ScorePhase scorePhase = ScorePhase.none;

    [SerializeField]
    private StarsController _Stars;

    [SerializeField]
    private TextMesh doubleVideoText;
	public void Show(){
		gameObject.SetActive(true);
	}

	void OnEnable(){
		bool wonStage = GameController.instance.StageWon;

		this.message.text = wonStage ? "SUCCESS!" : "FAILED";

        // The stored stars are read before SetStars below runs, so the comparison is against the
        // previous result.
        int newStars = InGameTSVManager.instance.GetStars(StageController.s_currentStageID, GameController.instance.gameTime);

        int oldStars = _Stars.GetStars(StageController.s_currentStageID);

        
        // For example, stored 2 and new 3 gives the first-time reward, while new 2 gives the
        // repeat reward.
        if (newStars > oldStars)
        {
            totalMoneyCount = InGameTSVManager.instance.GetReward(StageController.s_currentStageID, newStars);
        }
        else
        {
            totalMoneyCount = InGameTSVManager.instance.GetRewardForRepeating(StageController.s_currentStageID, newStars);
        }

        _Stars.SetStars(StageController.s_currentStageID, newStars);
        _Stars.ShowStars(StageController.s_currentStageID, newStars);

		int money = (int) ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft);
		moneyText.text = money.ToString();
        // The label shows twice the star reward before the bonuses are added. For example, 150
        // shows as "300".
        doubleVideoText.text = Translations.Get("button_getDoubleCash_new") + " " + (totalMoneyCount * 2).ToString("N0") +
            "<quad material=1 size=65/>";
        GrantRewards();

		// The null check comes first so isMultiplayerReady is never called on a null object.
		if ( Multiplayer.online == null || !Multiplayer.online.isMultiplayerReady() )
		{
			singleplayer.SetActive(true);
		}
		else
		{
			multiplayer.SetActive(true);
		}

		if ( Global.isStoryMode )
		{
			bool missionAchieved = false;

			// Stops at the first available finished mission, since only whether any exists is
			// passed on.
			foreach(StageMission mission in StageController.Current.AvailableMissions)
			{
				if ( mission.IsAvailable && mission.IsFinished(mission.Progress) )
				{
					missionAchieved = true;
					break;
				}
			}

			PlayerLevelManager.Instance.AddExpForStoryMode(StageController.s_currentStageID, wonStage, newStars, missionAchieved);
		}
	}

	private void GrantRewards()
	{
		totalMoneyCount += StageController.Current.Overtake.CheckAndGetReward(GameController.instance.playerObj.overTaked);

		totalMoneyCount += StageController.Current.OneWheel.CheckAndGetReward(OneWheelDrivingButton.s_DistanceTravelled);

		totalMoneyCount += StageController.Current.WrongWay.CheckAndGetReward(GameController.instance.wrongWayDistance);

		SetNewMoney( );
	}

	
	/// <summary>
	/// Moving to afterCounting makes the next Update show the buttons.
	/// </summary>
	public void SetNewMoney(){
		ShopManager.instance.CreditBalance(totalMoneyCount, ShopManager.CurrencyType.soft);
		moneyText.text = ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft).ToString();

		scorePhase = ScorePhase.afterCounting;
		totalMoney.text = totalMoneyCount.ToString();

	}

	/// <summary>
	/// Credits the current total, then doubles the shown figures. For example, 200 is credited, the
	/// total shows 400 and the button shows 800.
	/// </summary>
	public void DoubleMoney(){
		ShopManager.instance.CreditBalance(totalMoneyCount, ShopManager.CurrencyType.soft);
		scorePhase = ScorePhase.afterCounting;
		moneyText.text = ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft).ToString();
		
		this.totalMoneyCount *= 2;

        totalMoney.text = totalMoneyCount.ToString();
        doubleVideoText.text = Translations.Get("button_getDoubleCash_new") + " " + (totalMoneyCount * 2).ToString("N0") +
            "<quad material=1 size=65/>";

    }


	void StartCounting() {
		scorePhase = ScorePhase.counting;

        // The count lasts as long as the coin sound. For example, 500 over a 2-second sound counts
        // 250 per second.
        speed = totalMoneyCount / SoundManager.instance.GetCoinSoundLength( );
	}


 




	[Header("Multiplayer")]
	[SerializeField]
	private GameObject multiplayer;

	[SerializeField]
	private GameObject singleplayer;

	void Update(){
		// Escape only works once the buttons are shown and no loading window is open.
		if (scorePhase == ScorePhase.none &&  Input.GetKeyDown(KeyCode.Escape) && !GameInterface.instance.loadingWindow.activeSelf) {
			GetComponentInChildren<ResultWindow>().Garage();
		}

		if (scorePhase == ScorePhase.counting) {
			totalMoneyCurr += Time.deltaTime * speed;
			// Clamps the last frame's overshoot so the display never passes the total.
			if (totalMoneyCurr >= totalMoneyCount ) {
				totalMoneyCurr = totalMoneyCount;
				ShopManager.instance.CreditBalance(totalMoneyCount, ShopManager.CurrencyType.soft);

				moneyText.text = ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft).ToString();
				scorePhase = ScorePhase.afterCounting;
			}		

			totalMoney.text = ((int)totalMoneyCurr).ToString();
		} else if (scorePhase == ScorePhase.afterCounting) {
			// Runs once, because the phase then moves to none.
			foreach(GameObject b in buttons)
				b.SetActive(true);

			scorePhase = ScorePhase.none;
		}
	}
}
