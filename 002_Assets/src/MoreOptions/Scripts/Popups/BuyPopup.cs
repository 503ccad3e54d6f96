/*
 * Confirmation dialog for a purchase. ShowPopup stores both callbacks, shows the icon for the
 * chosen currency, fills in the text and price, then activates the popup. Buy or Cancel runs its
 * callback if one is set, then hides the popup.
 */
using UnityEngine;
using System;

public class BuyPopup : MonoBehaviour
{
	[SerializeField]private TextMesh pricesTextMesh;
	[SerializeField]private TextMesh buyTextMesh;
	[SerializeField]private GameObject hard;
	[SerializeField]private GameObject soft;
	private Action OnBuy;
	private Action OnCancel;
	
	public void ShowPopup(string buyText, Action _OnBuy, Action _OnCancel, ShopManager.CurrencyType currencyType, int currencyAmount)
	{
		OnBuy = _OnBuy;
		OnCancel = _OnCancel;
	    // A currency type other than hard or soft leaves both icons as the previous showing left
	    // them.
	    switch (currencyType)
	    {
	        case ShopManager.CurrencyType.hard:
                hard.SetActive(true);
                soft.SetActive(false);
	            break;
            case ShopManager.CurrencyType.soft:
                hard.SetActive(false);
                soft.SetActive(true);
                break;
        }


		buyTextMesh.text = buyText;
		pricesTextMesh.text = currencyAmount.ToString();
		gameObject.SetActive(true);
	}
	
	public void Buy()
	{
		if (OnBuy != null) {
			OnBuy();
		}
		Hide();
	}
	
	public void Cancel()
	{
		if (OnCancel != null) {
			OnCancel();
		}
		Hide();
	}
	
	private void Hide()
	{
		gameObject.SetActive(false);
	}
}
