/*
 * Fills a purchase popup with its caption and the price, formatted with group separators, in every
 * price text, then sets the currency.
 */
using UnityEngine;

public class BuyPopupController : MoneyPopup {

	public TextMesh buyText;
	
	[SerializeField]
	TextMesh[] pricesTexts;

	public void SetTexts(string buy, int price, ShopManager.CurrencyType type)
	{
		buyText.text = buy;
		for (int index = 0; index < pricesTexts.Length; index++) 
		{ 
			pricesTexts[index].text = price.ToString("N0"); 
		}
		
		SetCurrency(type);
	}
	
}
