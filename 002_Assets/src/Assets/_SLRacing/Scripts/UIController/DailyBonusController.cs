/*
 * Runs the daily login reward screen. ShowDaily reads the saved dates to decide whether to open
 * it. CheckTime then works out the day in the current streak, waits until InGameTSVManager has the
 * reward table, and computes the combo multiplier before filling the buttons. ClaimReward credits
 * today's reward, saves the next day count and the claim time, and opens the main menu. GetReward
 * also writes the shared bonusType field, so its callers read that field right after each call.
 */
using UnityEngine;
using System;
using System.Collections;

public class DailyBonusController : MonoBehaviour
{
	public enum RewardType
	{
		Soft,
		Hard,
		Car
	}
		
	/// <summary>
	/// Each GetReward call overwrites this, and ClaimReward and UpdateButtons read it to learn the
	/// kind of the last reward computed.
	/// </summary>
	RewardType bonusType = RewardType.Soft;

    public MenuController menuController;
	public DailyBonusButton[] buttons;
	public DailyBonusButton carButton;
	
	[SerializeField]
	Sprite[] rewardSprites;
	
	float multiplier;
	
	/// <summary>
	/// There is one button per day, so the streak cycles every buttons.Length days.
	/// </summary>
	public int maxDays { get { return buttons.Length; } }
	
	int day;
	int comboCount = 0;
	
	public void StartCheckingTime() { StartCoroutine(CheckTime()); }
		
	public bool ShowDaily()
	{
		bool show = false;
		string lastDate = PlayerPrefs.GetString("dailyLastDate", string.Empty);
		
		// The screen shows when no claim is saved, or when the saved claim time is not after
		// today's midnight. A claim saved at 10:00 today hides it, a claim from yesterday shows
		// it, and a date that fails to parse becomes DateTime.MinValue and shows it.
		if (lastDate == string.Empty) { show = true; }
		else
		{
			string lastActivity = PlayerPrefs.GetString("lastActivity", string.Empty);
			DateTime date;
			DateTime.TryParse(lastDate, out date);
			
			if (lastActivity == string.Empty)
			{
				if (date <= System.DateTime.Today) { show = true; }
			}
			else
			{
                DateTime activityDate;
                DateTime.TryParse(lastActivity, out activityDate);

				if (activityDate <= System.DateTime.Now && date <= System.DateTime.Today) { show = true; }
			}
		}
		
		if (show)
		{
			gameObject.SetActive(true);
			StartCheckingTime();
		}
		
		return show;
	}
	
	IEnumerator CheckTime()
	{
		day = 0;
		
		DateTime nowDate = DateTime.Today;
		string lastDate = PlayerPrefs.GetString("dailyLastDate", string.Empty);
		if (lastDate != string.Empty)
		{
			DateTime date;
			DateTime.TryParse(lastDate, out date);
			
			TimeSpan timeDiff = nowDate.Subtract(date);
			// The streak continues only if the last claim is at most one day before today's
			// midnight. A claim yesterday at 10:00 is 14 hours back and continues, while one two
			// days ago, or an unparsed date, resets both counters.
			if (nowDate > date && timeDiff <= new TimeSpan(1,0,0,0))
			{
				day = PlayerPrefs.GetInt("dailyRewardCount", 0);
			}
			else
			{
				PlayerPrefs.SetInt("dailyRewardCount", 0);
				PlayerPrefs.SetInt("dailyComboCount", 0);
			}
		}
		comboCount = PlayerPrefs.GetInt("dailyComboCount",0);
		
		while(!InGameTSVManager.instance.IsDailyRewardDataReady)
			yield return null;
		
		// For example, comboCount 2 and a week multiplier of 0.1 give 1.2, which scales both soft
		// and hard amounts.
		multiplier = 1 +  comboCount * InGameTSVManager.instance.WeekMultiplier(0); 
		
		UpdateButtons();

	}
	
	int GetReward(int dayIndex)
	{
		// Tries soft, then hard, then car for the 1-based table day, falling through on zero or
		// negative amounts. A car reward returns the car id, not an amount.
		int reward = Mathf.RoundToInt(multiplier * InGameTSVManager.instance.DailyRewardSoft(dayIndex+1));
		bonusType = RewardType.Soft;
		if(reward <= 0)
		{
			reward = Mathf.RoundToInt(multiplier * InGameTSVManager.instance.DailyRewardHard(dayIndex+1));
			bonusType = RewardType.Hard;
		}
		if(reward <= 0)
		{
			reward = InGameTSVManager.instance.DailyRewardCarID(dayIndex+1);
			bonusType = RewardType.Car;
		}
			
		return reward;
	}

	
	public void ClaimReward()
	{		
		int reward = GetReward(day % maxDays);
		if(bonusType == RewardType.Soft)
		{
			// Claiming the last day of a cycle raises the combo count that the next CheckTime
			// reads.
			if((day % maxDays) == (maxDays - 1))
			{
				PlayerPrefs.SetInt("dailyComboCount", comboCount+1);
                ShopManager.instance.CreditBalance(GetReward(day % maxDays), ShopManager.CurrencyType.soft);
			}
			else
                ShopManager.instance.CreditBalance(GetReward(day % maxDays), ShopManager.CurrencyType.soft);
        }
		else if(bonusType == RewardType.Hard)
		{
			if((day % maxDays) == (maxDays - 1))
			{
				PlayerPrefs.SetInt("dailyComboCount", comboCount+1);
                ShopManager.instance.CreditBalance(GetReward(day % maxDays), ShopManager.CurrencyType.hard);
			}
			else
				ShopManager.instance.CreditBalance(GetReward(day % maxDays), ShopManager.CurrencyType.hard);
		}
		else if (bonusType == RewardType.Car)
		{
			int id = GetReward(day % maxDays);
			CarInfo car = CarsData.carsInfo[id];
			car.available = true;
			car.Save();
		}
		
		// The saved day keeps growing past maxDays, and only its remainder picks the button.
		PlayerPrefs.SetInt("dailyRewardCount", day + 1);
		PlayerPrefs.SetString("dailyLastDate", System.DateTime.Now.ToString());
		menuController.OpenMainMenu();
	}

	void UpdateButtons()
	{
		int carId = 0;
		for(int i = 0; i < buttons.Length; i++)
		{
			buttons[i].rewardText.text = GetReward(i).ToString();
			
			if(bonusType != RewardType.Car)
				buttons[i].rewardSprite.sprite = rewardSprites[(int) bonusType];
			else
			{
				carId = GetReward(i);
				buttons[i].rewardSprite.gameObject.transform.localScale = new Vector3(42,42,1);
				buttons[i].rewardText.text = CarsData.instance.cars[carId].displayName;
				buttons[i].rewardSprite.sprite = CarsData.instance.cars[carId].carSprite;
			}
			
			
			// The shown day number counts across cycles: button 0 with comboCount 1 and 7 buttons
			// reads day 8.
			buttons[i].dayText.text = string.Format(Translations.Get("dailyRewards_day"), i + comboCount * maxDays + 1);
			
			// Buttons before today's index in the cycle show as used, and only today's button is
			// active.
			buttons[i].SetUsed(i < (day%maxDays));
			buttons[i].SetActive(i == (day%maxDays));
		}
	}
}
