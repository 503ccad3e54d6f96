/*
 * Buys starter packs through a payment call and grants their contents when a matching purchase
 * result arrives. TryBuying looks up the pack, keeps it in the static CurrentPack, maps its
 * product id to a price index and starts payment. Results come back through ShopManager's events,
 * which Init hooks up, or through the callback set in TryBuying. Both handlers ignore results for
 * other product ids, then raise this class's own events.
 */
using UnityEngine;
using System;

/// <summary>
/// Because Daily Starter Pack is an optional pack, so UI will not be handled by this class.
/// It should be done by UI Manager of your game
/// </summary>
public class StarterPackManager : MonoBehaviour 
{
	/// <summary>
	/// The {0} slot is filled with the pack's IAPID to form the store product id.
	/// </summary>
	private const string packProductFormat = "com.syrivex.and.best_moto_race.iap.{0}";
	static string LogTag = "[StarterPackManager] ";
	public static event Action purchaseSuccess;
	public static event Action purchaseFailed;
	/// <summary>
	/// Set by TryBuying before payment and read by both result handlers, so results can be matched
	/// against only one pending pack at a time.
	/// </summary>
	public static InGameTSVManager.StarterPack currentPack;

	public static InGameTSVManager.StarterPack CurrentPack {
		get { return currentPack; }
		set { currentPack = value; }
	}

	#region Sequence processor
	/// <summary>
	/// This method must be called to enable the purchase listeners
	/// </summary>
	public static void Init ()
	{
		EnableListener();
	}
	#endregion

	#region Logic method

	/// <summary>
	/// Each call adds the handlers again, so PackBought runs once per call made for every success
	/// event.
	/// </summary>
	public static void EnableListener() {
		ShopManager.purchaseSuccess += PackBought;
		ShopManager.purchaseFailed += PackBuyingFailed;
	}

	/// <summary>
	/// Try to buy Pack by ID, defined as integer starting from 1
	/// </summary>
	/// <param name="id">Identifier.</param>
	public static void TryBuying(int id)
	{
		// Pack ids are 1-based while GetAvailablePack takes an index, so id 1 asks for index 0. A
		// null result stops before the connectivity check.
		CurrentPack =  InGameTSVManager.instance.GetAvailablePack(id-1);
		if (CurrentPack == null) {
			return;
		}

		if (!Connectivity.IsInternetConnected()) 
		{
			MenuController.instance.ShowOneButtonPopup(LocalizationManager.GetText("no_internet_popup_new"), "OK", MenuController.instance.CloseOneButtonPopup);
			return;
		}
		string product = string.Format(packProductFormat, CurrentPack.IAPID);
		int shortPrice = -1;

		// Product ids ending in pack1 through pack8 map to price indices 0 through 7; any other id
		// returns without paying.
		switch (product) {

		case "com.syrivex.and.best_moto_race.iap.pack1":
			shortPrice = 0;
			break;
		case "com.syrivex.and.best_moto_race.iap.pack2":
			shortPrice = 1;
			break;
		case "com.syrivex.and.best_moto_race.iap.pack3":
			shortPrice = 2;
			break;
		case "com.syrivex.and.best_moto_race.iap.pack4":
			shortPrice = 3;
			break;
		case "com.syrivex.and.best_moto_race.iap.pack5":
			shortPrice = 4;
			break;
		case "com.syrivex.and.best_moto_race.iap.pack6":
			shortPrice = 5;
			break;
		case "com.syrivex.and.best_moto_race.iap.pack7":
			shortPrice = 6;
			break;
		case "com.syrivex.and.best_moto_race.iap.pack8":
			shortPrice = 7;
			break;
		default:
			return;
		}

		Adunion4Unity.Instance.Pay(shortPrice, product);

		AdPayCallback.Instance.SetCallback(PackBought);
	}

	private static void PackBought(string productId) {
		if (CurrentPack != null) {
			string product = string.Format(packProductFormat, CurrentPack.IAPID);
			if (productId != product) {
				return;
			}
			// Records the bought pack as its ID plus one.
			PlayerPrefs.SetInt("shownPackId", CurrentPack.ID + 1);
			//Give pack items
			//car
			CarInfo unlockedCarInfo = CarInfo.Load(CarsData.instance.cars[CurrentPack.CarOrder]);
			// An owned car receives the pack's bonuses on top of its current values. A locked car
			// is unlocked from a base of 1, so an ExtraLife of 2 gives 3 lives and a NearMissBonus
			// of 0.5 gives 1.5.
			if (unlockedCarInfo.available == true)
			{
				unlockedCarInfo.totalLives +=  CurrentPack.ExtraLife;
				unlockedCarInfo.nearMissBonus += CurrentPack.NearMissBonus;
				unlockedCarInfo.wrongWayBonus += CurrentPack.WrongWayBonus;
				unlockedCarInfo.speedingBonus += CurrentPack.SpeedingBonus;
			}
			else{
				unlockedCarInfo.available = true;
				unlockedCarInfo.totalLives = 1 +  CurrentPack.ExtraLife;
				unlockedCarInfo.nearMissBonus = 1f + CurrentPack.NearMissBonus;
				unlockedCarInfo.wrongWayBonus = 1f + CurrentPack.WrongWayBonus;
				unlockedCarInfo.speedingBonus = 1f + CurrentPack.SpeedingBonus;
			}
			unlockedCarInfo.Save();
			bool isDoubleMoneyNoAdsPurchased = PlayerPrefs.GetInt("doubleMoneyNoAds", 0) == 1;
			// features
			bool noAdsOwned	 = !isDoubleMoneyNoAdsPurchased && PlayerPrefs.GetInt("noAds", 0) == 0;
			bool doubleMoneyOwned 	 = !isDoubleMoneyNoAdsPurchased && PlayerPrefs.GetInt("doubleMoney", 0) == 0;
			if (noAdsOwned)
			{
				PlayerPrefs.SetInt("noAds",CurrentPack.NoAds);
			}
			if (doubleMoneyOwned)
			{
				PlayerPrefs.SetInt("doubleMoney",CurrentPack.DoubleCash);
			}

			// Makes the pack's car the selected car.
			PlayerPrefs.SetInt("car", CurrentPack.CarOrder);
			//money
			PlayerPrefs.Save();
			// Currency is credited after the PlayerPrefs save.
			ShopManager.instance.CreditBalance((decimal)CurrentPack.CashAmount, ShopManager.CurrencyType.soft);
			ShopManager.instance.CreditBalance((decimal)CurrentPack.HardAmount, ShopManager.CurrencyType.hard);
		
			//end give
			if (CarsData.carsInfo != null && CarsData.carsInfo.Length >= CurrentPack.CarOrder) {
				CarsData.carsInfo[CurrentPack.CarOrder] = unlockedCarInfo;
			}

			if (purchaseSuccess != null) {
				purchaseSuccess();
			}
		}
	}

	/// <summary>
	/// With no pending pack every failure is forwarded; otherwise only failures for that pack's
	/// product are forwarded.
	/// </summary>
	static void PackBuyingFailed(string productId) {
		if (CurrentPack != null) {
			string product = string.Format(packProductFormat, CurrentPack.IAPID);
			if (productId != product) {
				return;
			}
		}
		if (purchaseFailed != null) {
			purchaseFailed();
		}
	}
	#endregion
}
