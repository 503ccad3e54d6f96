/*
 * Gives scene-wide access to two Inspector-assigned popups and forwards purchase-confirmation and
 * buy-currency requests to them. Awake stores the most recently awakened instance.
 */
using UnityEngine;
using System;

public class PopupsController : MonoBehaviour {

	public static PopupsController instance;

	[SerializeField]private BuyPopup buyPopup;
	[SerializeField]private BuyCurrencyPopup buyCurrencyPopup;

	void Awake() {
		// Callers must not use instance before this Awake has run.
		instance = this;
	}

	public void ShowBuyPopup(string buyText, Action OnBuy, Action OnCancel, ShopManager.CurrencyType currencyType, int currencyAmount) {
		buyPopup.ShowPopup(buyText, OnBuy, OnCancel, currencyType, currencyAmount);
	}

	public void ShowBuyCurrencyPopup(ShopManager.CurrencyType currencyType, int currencyAmount) {
		buyCurrencyPopup.Show(currencyType, currencyAmount);
	}
}
