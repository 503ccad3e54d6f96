/*
 * On enable, shows ShopManager's price and optional reward text for purchaseType; on touch
 * release, buys it unless AdManager.blockUI is set.
 */
using UnityEngine;

using MIVEFEN.Ads;

public class ShopButton : Touchable
{
	public ShopManager.PurchaseType purchaseType;
	public TextMesh priceText;
	public TextMesh purchaseText;

	void OnEnable()
	{
		priceText.text = ShopManager.instance.GetPrice(purchaseType);

		if (purchaseText != null) {
			purchaseText.text = ShopManager.instance.GetReward (purchaseType).StringAmount;
		}
	}

	public override void OnTouchUp ()
	{
		if (AdManager.blockUI)
			return;

		ShopManager.instance.Buy(purchaseType);
	}
}
