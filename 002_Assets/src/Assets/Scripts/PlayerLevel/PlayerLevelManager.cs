/*
 * Tracks the player's level and experience in PlayerPrefs, turns game events into experience
 * amounts read from InGameTSVManager tables, and prepares and pays out level-up rewards. A lazily
 * created singleton survives scene loads, and on first access it derives a starting level from
 * saved stage progress when no level is stored yet. Every event method funnels into AddExp, which
 * updates overall and per-level experience, levels up (possibly several times in one call) while
 * queuing rewards for each level reached, and then refreshes the menu's level bar. Normal rewards
 * pile up in a list, but only one premium reward is held at a time; the claim methods pay them out
 * and clear them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using MIVEFEN.Ads;

public class PlayerLevelManager : MonoBehaviour
{
	private static PlayerLevelManager instance;
	static string LogTag = "[PlayerLevelManager] ";
	
	/// <summary>
	/// First access builds the object and then seeds the level; Init must run first because
	/// CheckIfLevelExists uses tsvManager and reads Instance, which by then returns the new
	/// instance instead of recursing.
	/// </summary>
	public static PlayerLevelManager Instance
	{
		get
		{
			if (!instance) {
				Init ();
				CheckIfLevelExists ();
			}
			return instance;
		}
	}

	/// <summary>
	/// Cached once in Init; every table lookup in this class goes through it, so
	/// InGameTSVManager.instance must already exist when Instance is first read.
	/// </summary>
	static InGameTSVManager tsvManager;

	/// <summary>
	/// Normal rewards for levels reached but not yet claimed, at most one per level because of
	/// RewardsForLevelExists; ClaimNormalReward empties it.
	/// </summary>
	List<PlayerLevelUpRewardNormal> rewardsNormalGlobal;
	/// <summary>
	/// Single pending premium reward, null until the first level-up; each level-up replaces it and
	/// ClaimPremiumReward sets it back to null.
	/// </summary>
	public PlayerLevelUpRewardPremium rewardPremiumGlobal;
	PlayerLevelWindow playerLevelWindow;
	
	//1. stvori objekt i dodjeli skriptu (u konstruktoru koji gleda manager)
	static void Init ()
	{
		// DontDestroyOnLoad keeps the same manager, and its pending rewards, across scene changes.
		GameObject go = new GameObject (typeof(PlayerLevelManager).Name);
		DontDestroyOnLoad (go);
		instance = go.AddComponent<PlayerLevelManager> ();
		
		tsvManager = InGameTSVManager.instance;
		
		// ShouldShowLevelUpWindow and RewardsForLevelExists read this list, so it has to exist
		// before any experience is added.
		instance.rewardsNormalGlobal = new List<PlayerLevelUpRewardNormal> ();
	}


	//2. provjera da li PlayerLevel postoji, ako ne-stvori nove player level postavke

	static void CheckIfLevelExists ()
	{	

		// Runs only while no level is saved, so the stage-based seeding happens once per fresh
		// save.
		if (!PlayerPrefs.HasKey ("PlayerLevel")) {
			
			// Example: stage0 and stage1 hold positive values and stage2 is missing, so
			// GetHighestStage returns 2 and the value matched against the ranges is 3.
			int highestStage = GetHighestStage () + 1;



			bool levelFound = false;
			int i = 0;
			int[] stageRange = tsvManager.LevelUpStagesStageRanges(i);
			while(levelFound == false)
			{
				try
				{
					// Rows are scanned from 0 upward; an exception from reading past the last row
					// ends the search with the last row's level.
					stageRange = tsvManager.LevelUpStagesStageRanges(i);
				}
				catch
				{
					//ako je izaslo iz range-a, daj najveci level
					int newLvl = tsvManager.LevelUpStagesNewLevel(i - 1);
					levelFound = true;
					Instance.PlayerLevel = newLvl;
					break;
				}



				// Both bounds are inclusive: with rows [1,2] and [3,5], a value of 3 stops at row
				// 1 and takes that row's new level.
				if(highestStage >= stageRange[0] && highestStage <= stageRange[1])
				{
					int newLvl = tsvManager.LevelUpStagesNewLevel(i);
					levelFound = true;
					Instance.PlayerLevel = newLvl;
				}
				else
				{		
					i ++;
				};
			}

		}
	}

	static int GetHighestStage()
	{
		// Counts consecutive stageN keys from stage0; a value of 0 or a missing key (default -1)
		// stops the count, so later saved stages after a gap are ignored.
		int highestStage = 0;
		bool stageFound = true;
		while(stageFound == true)
		{
			int hardStageID = PlayerPrefs.GetInt ("stage" + highestStage, -1);
			if(hardStageID > 0)
			{
				highestStage ++;
			}
			else
			{
				stageFound = false;
			}
		}
		return highestStage;
	}
	
	int GetNextPlayerLevel ()
	{
		return PlayerLevel + 1;
	}
	
	public int PlayerLevel {
		// Defaults to level 1 when nothing is saved.
		get { return PlayerPrefs.GetInt ("PlayerLevel", 1); }
		set { SetPlayerLevel (value); }
	}

	//set once, never reset
	public int PlayerExpOverall {
		get { return PlayerPrefs.GetInt ("PlayerExpOverall", 0); }
		set { SetPlayerExpOverall (value); }
	}

	//max == level overall, resets to 0 when lvl up
	public int PlayerExpCurrentLevel {
		get { return PlayerPrefs.GetInt ("PlayerExpCurrentLevel", 0); }
		set { SetPlayerExpCurrentLevel (value); }
	}
	
	/// <summary>
	/// True while any normal reward or the premium reward is still unclaimed.
	/// </summary>
	public bool ShouldShowLevelUpWindow {
		get { return rewardsNormalGlobal.Count > 0 || rewardPremiumGlobal != null; }
	}

	void SetPlayerLevel (int playerLevel)
	{
		// Each setter saves immediately, so every experience change is written to disk at once
		// instead of at application quit.
		PlayerPrefs.SetInt ("PlayerLevel", playerLevel);
		PlayerPrefs.Save ();
	}

	void SetPlayerExpOverall (int exp)
	{
		PlayerPrefs.SetInt ("PlayerExpOverall", exp);
		PlayerPrefs.Save ();
	}

	void SetPlayerExpCurrentLevel (int exp)
	{
		PlayerPrefs.SetInt ("PlayerExpCurrentLevel", exp);
		PlayerPrefs.Save ();
		
	}
	
	int ExpLeftForNextLevel ()
	{		
		// Clamped at 0, so the caller's <= 0 test also catches overshoot.
		int result = LevelUpExpNeeded (PlayerLevel) - PlayerExpCurrentLevel;
		if (result < 0)
			return 0;
		
		return result;
	}
	
	public void AddExpForMotoBuy (int carIndex)
	{	
		int motoBuyEventExp = tsvManager.ExpForBuyEventsMoto (carIndex);
		AddExp (motoBuyEventExp);	
	}
	
	public void AddExpForSpeedUpgrade (int carIndex, int upgradeLevel)
	{	
		int[] speedUpgradeExpArr = tsvManager.ExpForSpeedUpgrade (carIndex);
		// upgradeLevel is 1-based: upgrade level 1 reads element 0 of the table row.
		AddExp (speedUpgradeExpArr [upgradeLevel - 1]);	
	}
	
	public void AddExpForExtraTimeUpgrade (int carIndex, int upgradeLevel)
	{
		int[] extraTimeUpgradeExpArr = tsvManager.ExpForExtraTimeUpgrade (carIndex);
		AddExp (extraTimeUpgradeExpArr [upgradeLevel - 1]);	
	}
	
	public void AddExpForExtraLifeUpgrade (int carIndex, int upgradeLevel)
	{
		int[] extraLifeUpgradeExpArr = tsvManager.ExpForExtraLifeUpgrade (carIndex);
		AddExp (extraLifeUpgradeExpArr [upgradeLevel - 1]);	
	}
	
	public void AddExpForDecalBuy (int carIndex)
	{
		int decalBuyEventExp = tsvManager.ExpForDecalEventsMoto (carIndex);
		AddExp (decalBuyEventExp);	
	}
	
	public void AddExpForColorBuy (int carIndex)
	{
		int colorBuyEventExp = tsvManager.ExpForColorEventsMoto (carIndex);
		AddExp (colorBuyEventExp);
	}
	
	public void AddExpForStoryMode (int stageId, bool stageWon,
	                                int starsWon,
	                                bool missionAvailableAndWon)
	{
		// Losing experience is the default; a win replaces it with the star-indexed amount, so
		// starsWon must be at least 1 when stageWon is true.
		int exp = tsvManager.ExpForLosing (stageId);
		if (stageWon) {
			exp = tsvManager.ExpForStoryStars (stageId) [starsWon - 1];
		}
		
		AddExp (exp);
		
		// The mission bonus is added as a second AddExp call, and only when the stage itself was
		// won.
		if (missionAvailableAndWon & stageWon) {
			int missionBonusExp = tsvManager.ExpForStoryMission (stageId);
			AddExp (missionBonusExp);
		}
	}
	
	public void AddExpForCashMode (int stageId, int cashEarned)
	{
		float modifierExp = tsvManager.ExpModifierForCashMode (stageId);
		// The product is truncated toward zero: 250 cash with a 0.3 modifier gives 75 experience.
		int exp = (int)(cashEarned * modifierExp);
		AddExp (exp);
	}
	
	public void AddExpForDailyQuest (int raceId, bool dailyWon)
	{
		int exp = tsvManager.ExpForLoseDaily (raceId);
		
		if (dailyWon) {
			exp = tsvManager.ExpForWinDaily (raceId);
		}
		
		
		AddExp (exp);
		
	}
	
	void AddExp (int expToAdd)
	{
		// Overall experience is updated before the level-up logic runs, and the bar is refreshed
		// last so it shows the level after any level-ups.
		AddExpOverall (expToAdd);
		AddExpCurrentLevel (expToAdd);
		TrySetPlayerLevelUpBarItem ();
	}

	void AddExpOverall (int expToAdd)
	{		
		PlayerExpOverall += expToAdd;
	}

	void AddExpCurrentLevel (int expToAdd)
	{		
		PlayerExpCurrentLevel += expToAdd;
		
		// Rewards are prepared for the level just completed, before PlayerLevel is incremented.
		if (ExpLeftForNextLevel () <= 0) {
			PrepareAwardForLevelUp (PlayerLevel);			
			// Because ExpLeftForNextLevel was at most 0, this is zero or negative, and its
			// magnitude is the surplus.
			int leftoverExp = LevelUpExpNeeded (PlayerLevel) - PlayerExpCurrentLevel;
			

			
			// Example: 100 needed, 90 held, 30 added gives 120 and a leftover of -20, so the level
			// rises by one and the recursive call adds 20 toward the next level, possibly
			// levelling up again.
			if (leftoverExp < 0) {
				//if leftoverExp in negative, set expCurrLvl to 0 and PlayerLevel++
				PlayerExpCurrentLevel = 0;
				PlayerLevel ++;
				
				//add leftoverExp for next player level
				AddExpCurrentLevel (Mathf.Abs (leftoverExp));
			} else {
				//if leftoverExp remains positive, we arrived at exact level, set PlayerLevel++
				PlayerExpCurrentLevel = 0;
				PlayerLevel ++;
			}
			
			// Runs after every level-up, including the recursive ones; the window's isShown check
			// keeps it from reopening.
			TryShowLevelUpWindow ();
		}
	}

	public static event System.Action onRewardedVideoSuccess;
	
	bool RewardsForLevelExists (int playerLevel)
	{
		bool rewardsForLevelExists = false;
		// Linear scan of the pending normal rewards by their forPlayerLevel tag.
		foreach (PlayerLevelUpRewardNormal reward in rewardsNormalGlobal) {
			if (reward.forPlayerLevel == playerLevel) {
				rewardsForLevelExists = true;
				break;
			}
		}
		
		return rewardsForLevelExists;
	}
	
	//krece se po svakom prilikom levelupa
	void PrepareAwardForLevelUp (int playerLevel)
	{
		//if rewards for level already exists, return
		if (RewardsForLevelExists (playerLevel)) {
			return;
		}

		// Reaching here means the level has no pending normal reward yet, so a new one is built
		// from the level's reward ids.
		int rewardIdNormal = tsvManager.LevelUpNormalRewardId (playerLevel);
		int[] rewardIdsPremium = tsvManager.LevelUpPremiumRewardId (playerLevel);
		
		//napuni normalni reward
		PlayerLevelUpRewardNormal rewardNormal = CreateNormalReward (rewardIdNormal, playerLevel);
		rewardsNormalGlobal.Add (rewardNormal);
		lastRewardNormal = rewardNormal;
		rewardNormal.Log ();
		
		//napuni premium reward
		//stvori listu id, od svakog od njih stvori reward, za svaki stvori chance i dodjeljuje se random premium reward
		List<KeyValuePair<PlayerLevelUpRewardPremium, float>> premiumRewardsChancesPair = new List<KeyValuePair<PlayerLevelUpRewardPremium, float>> ();
		// Fallback used when no weighted pick succeeds, for example when the level has no premium
		// ids or the chances sum to less than the draw.
		PlayerLevelUpRewardPremium rewardPremiumGlobal = new PlayerLevelUpRewardPremium ();
		
		foreach (var rewardIdPremium in rewardIdsPremium) {
			PlayerLevelUpRewardPremium rewardPremium = CreatePremiumReward (rewardIdPremium, playerLevel);
			premiumRewardsChancesPair.Add (new KeyValuePair<PlayerLevelUpRewardPremium, float> (rewardPremium, rewardPremium.rewardChance));
		}
		
		
		float randomValue = UnityEngine.Random.Range (0f, 1f);
	
		float rewardCumulativeChance = 0;
		for (int i = 0; i < premiumRewardsChancesPair.Count; i++) {
			rewardCumulativeChance += premiumRewardsChancesPair [i].Value;


			// Weighted pick: with chances 0.5, 0.3 and 0.2 and a draw of 0.65, the running sum is
			// 0.5 and then 0.8, so the second reward is chosen.
			if (randomValue < rewardCumulativeChance) {
				rewardPremiumGlobal = premiumRewardsChancesPair [i].Key;
				break;	
			}
		}
		
		rewardPremiumGlobal.Log ();
		//iskoristi je za reward premium
		lastRewardPremium = rewardPremiumGlobal;
		// The local variable shadows the field, so the result is stored explicitly into the field,
		// replacing any unclaimed premium reward.
		this.rewardPremiumGlobal = rewardPremiumGlobal;
	}
	
	
	
	PlayerLevelUpRewardNormal CreateNormalReward (int rewardIdNormal, int playerLevel)
	{		
		// Every amount and id comes from the table row for rewardIdNormal; forPlayerLevel tags
		// which level earned it.
		return new PlayerLevelUpRewardNormal {
			rewardId = rewardIdNormal,
			softAmmount = tsvManager.SoftAmountNormal (rewardIdNormal),
			hardAmmount = tsvManager.HardAmountNormal (rewardIdNormal),
			carId = tsvManager.CarIdNormal (rewardIdNormal),
			grafId = tsvManager.GrafIdNormal (rewardIdNormal),
			forPlayerLevel = playerLevel
		};
	}
	
	PlayerLevelUpRewardPremium CreatePremiumReward (int rewardIdPremium, int playerLevel)
	{
		return new PlayerLevelUpRewardPremium {
			rewardId = rewardIdPremium,
			softAmmount = tsvManager.SoftAmountPremium (rewardIdPremium),
			hardAmmount = tsvManager.HardAmountPremium (rewardIdPremium),
			carId = tsvManager.CarIdPremium (rewardIdPremium),
			grafId = tsvManager.GrafIdPremium (rewardIdPremium),
			rewardChance = tsvManager.ChanceReward (rewardIdPremium),
			forPlayerLevel = playerLevel
		};
	}

	/// <summary>
	/// Pays every pending normal reward, then empties the list so the same rewards cannot be paid
	/// twice.
	/// </summary>
	public void ClaimNormalReward ()
	{	
		foreach (PlayerLevelUpRewardNormal reward in rewardsNormalGlobal) {
			GiveReward (reward);
		}
		
		rewardsNormalGlobal.RemoveRange (0, rewardsNormalGlobal.Count);
	}
	
	public void ClaimPremiumReward ()
	{
		
		// Premium rewards pass through the same payout as normal ones; clearing the field
		// afterwards stops a second claim from paying again, since GiveReward ignores null.
		GiveReward (rewardPremiumGlobal, true);
		rewardPremiumGlobal = null;
		
	}
	
	void GiveReward (PlayerLevelUpRewardNormal reward, bool isPremium = false)
	{
		if (reward != null) {
			// Soft and hard amounts are credited even when they are zero.
			ShopManager.instance.CreditBalance (reward.softAmmount, ShopManager.CurrencyType.soft);
			ShopManager.instance.CreditBalance (reward.hardAmmount, ShopManager.CurrencyType.hard);
			
			if (MenuController.instance) {
				MenuController.instance.UpdateMoney ();
			}

			// A carId of 0 means the reward grants no car.
			if (reward.carId != 0)
			{	
				//ako je auto otkljucan, daj pricu za taj auto
				if (CarsData.carsInfo[reward.carId].available)
				{	
					// A car the player already owns is paid out as its soft-currency price
					// instead.
					int carPrice = InGameTSVManager.instance.GetCarPrice(reward.carId);
					ShopManager.instance.CreditBalance(carPrice, ShopManager.CurrencyType.soft);
					if (MenuController.instance) {
						MenuController.instance.UpdateMoney ();
					}

				}
				else
				{
					// An unowned car is unlocked, saved and stored as the selected car; the garage
					// view is refreshed only when its pane is active.
					PlayerPrefs.SetInt("car", reward.carId);
					PlayerPrefs.Save();
					
					CarsData.carsInfo[reward.carId].available = true;
					CarsData.carsInfo[reward.carId].Save();


					//update gui (car widget) if in garage	
					if (MenuController.instance && MenuController.instance.paneGarage.activeInHierarchy )
					{						
						
						MenuController.instance.specialOffer.SetActive(false);
						
						MenuController.instance.paneGarage.GetComponent<GarageController>().SelectCar(reward.carId);
						MenuController.instance.garageController.UpdateLockGui();
						MenuController.instance.garageController.ShowUpgrade();

					}
				}
			}
		}
	}

	public void WatchVideo ()
	{		
	}

	void OnVideoWatched (bool watched)
	{
		if (watched && onRewardedVideoSuccess != null) {
			onRewardedVideoSuccess();
		}

		// Unsubscribes after the first close event, so each subscription handles exactly one
		// video.
		AdManager.RewardedVideoClosedEvent -= OnVideoWatched;
	}
	
	public List<PlayerLevelUpRewardNormal> GetAvailableNormalRewards ()
	{
		List<PlayerLevelUpRewardNormal> rewardsNormal = new List<PlayerLevelUpRewardNormal> ();
		
		// Enumerates reward ids from 0 until the table has no entry, tagging each with the current
		// level; the pending reward state is not touched.
		for (int rewardIdNormal = 0; tsvManager.HasRewardNormalEntryForId(rewardIdNormal); rewardIdNormal++) {
			PlayerLevelUpRewardNormal reward = CreateNormalReward (rewardIdNormal, PlayerLevel);
			rewardsNormal.Add (reward);
		}
		
		return rewardsNormal;
	}
	
	public List<PlayerLevelUpRewardPremium> GetAvailablePremiumRewards ()
	{
		List<PlayerLevelUpRewardPremium> rewardsPremium = new List<PlayerLevelUpRewardPremium> ();
		for (int rewardIdPremium = 0; tsvManager.HasRewardPremiumEntryForId(rewardIdPremium); rewardIdPremium++) {
			PlayerLevelUpRewardPremium reward = CreatePremiumReward (rewardIdPremium, PlayerLevel);
			rewardsPremium.Add (reward);
		}
		
		return rewardsPremium;
	}

	void ClearPlayerLevel ()
	{
		// After deletion the getters fall back to level 1 and 0 experience; the stage-based
		// seeding only runs again when a new instance is created.
		PlayerPrefs.DeleteKey ("PlayerLevel");
		PlayerPrefs.DeleteKey ("PlayerExpOverall");
		PlayerPrefs.DeleteKey ("PlayerExpCurrentLevel");
		PlayerPrefs.Save ();
		TrySetPlayerLevelUpBarItem ();		
	}
	
	public void TryShowLevelUpWindow ()
	{
		// Needs the menu and its window to exist and the window not to be showing already; it
		// receives the level after the increment.
		if (MenuController.instance && MenuController.instance.playerLevelWindow && !MenuController.instance.playerLevelWindow.isShown) {
			MenuController.instance.playerLevelWindow.PrepareAndShowLevelUp (PlayerLevel);
		}
	}

	public void TrySetPlayerLevelUpBarItem()
	{
		if (MenuController.instance && MenuController.instance.playerLevelUpBarItem) {
			MenuController.instance.SetPlayerLevelUpBarItem(PlayerLevel, PlayerExpCurrentLevel, LevelUpExpNeeded (PlayerLevel));
		}
	}
	
	public int LevelUpExpNeeded (int playerLevel)
	{
		// The table lookup uses the current PlayerLevel property.
		return tsvManager.LevelUpExpNeeded (PlayerLevel);
	}

	/// <summary>
	/// Most recently prepared rewards; claiming does not clear them.
	/// </summary>
	public PlayerLevelUpRewardNormal lastRewardNormal;
	public PlayerLevelUpRewardPremium lastRewardPremium;

	public void videoLevelCallback(){
		// Raises the event without checking whether the video was watched, unlike OnVideoWatched.
		if (onRewardedVideoSuccess != null) {
			onRewardedVideoSuccess();
		}
	}
}
