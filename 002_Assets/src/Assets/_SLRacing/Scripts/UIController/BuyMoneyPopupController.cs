/*
 * Sets up a popup that offers two purchases of the currency the player lacks. SetMoney must run
 * before either buy button: it puts the coin or premium material in the money text's second
 * material slot so the inline quad shows the right icon. It also looks up both purchase types and
 * their label flags from InGameTSVManager by slot (1 or 2) and currency, then fills in the
 * rewards, prices and currency sprites. Buy1st and Buy2nd buy the stored type, go back in the menu
 * and hide the popup.
 */
using UnityEngine;

public class BuyMoneyPopupController : MoneyPopup {

	ShopManager.PurchaseType purchaseType;
	ShopManager.PurchaseType purchaseType2;
	
	public TextMesh price1;
	public TextMesh price2;
	
	public TextMesh money;
	
	public TextMesh reward1;
	public TextMesh reward2;
	
	public Material coin;
	public Material premium;
	
	[SerializeField]
	FlagToggle _Flag1;
	[SerializeField]
	FlagToggle _Flag2;
	
	[SerializeField]
	SpriteRenderer[] currencySpriteRenderers;
	
	[SerializeField]
	Sprite[] spritesSoft;
	[SerializeField]
	Sprite[] spritesHard;
	
	public void SetMoney(int moneyCount, ShopManager.CurrencyType currency)
	{
		MeshRenderer meshRenderer = money.GetComponent<MeshRenderer>();
		Material[] materials = meshRenderer.materials;
	
		if (currency == ShopManager.CurrencyType.soft)
		{
            Adunion4Unity.Instance.LogPlusPlusPlus("BuyMoneyPopupController.SetMoney.Soft");
            Adunion4Unity.Instance.showLackBuckIcon();
            // Slot 1 is the one the quad tag's material=1 in the title text refers to.
            materials[1] = coin;
		}
		else if(currency == ShopManager.CurrencyType.hard)
		{
            Adunion4Unity.Instance.LogPlusPlusPlus("BuyMoneyPopupController.SetMoney.Hard");
            Adunion4Unity.Instance.showLackDiamondIcon();
            materials[1] = premium;
		}
		
		meshRenderer.materials = materials;
		
		money.text = string.Format(Translations.Get("popupTitle_noCashUpgradeLeft"), moneyCount) +
						"<quad material=1 size=55/>" + Translations.Get("popupTitle_noCashUpgradeRight");
		
		// The table's int is cast straight to PurchaseType, so its values must match that enum's
		// values.
		int id = InGameTSVManager.instance.PopupPurchaseType(1, (int)currency);
		int id2 = InGameTSVManager.instance.PopupPurchaseType(2, (int)currency);
		purchaseType = (ShopManager.PurchaseType) id;
		purchaseType2 = (ShopManager.PurchaseType) id2;
		
		reward1.text = ShopManager.instance.GetReward(purchaseType).StringAmount; 
		price1.text = ShopManager.instance.GetPrice(purchaseType);
		
        _Flag1.SetFlag((FlagToggle.FlagType)InGameTSVManager.instance.PopupLabelID(1, (int)currency));
		
		reward2.text = ShopManager.instance.GetReward(purchaseType2).StringAmount; 
		price2.text = ShopManager.instance.GetPrice(purchaseType2);
        _Flag2.SetFlag((FlagToggle.FlagType)InGameTSVManager.instance.PopupLabelID(2, (int)currency));
		
		// Any currency that is not soft gets the hard sprites, whereas the material swap above
		// covers only soft and hard.
		if(currency == ShopManager.CurrencyType.soft)
		{
			currencySpriteRenderers[0].sprite = spritesSoft[0];
			currencySpriteRenderers[1].sprite = spritesSoft[1];
		}
		else
		{
			currencySpriteRenderers[0].sprite = spritesHard[0];
			currencySpriteRenderers[1].sprite = spritesHard[1];
		}
		
		SetCurrency(currency);
	}
	
	/// <summary>
	/// Buys whatever SetMoney last stored. Before any SetMoney call, the field holds the enum's
	/// default value.
	/// </summary>
	void Buy1st()
	{
		ShopManager.instance.Buy(purchaseType);
		MenuController.instance.BuyMoneyPopupBack();
		gameObject.SetActive(false);
	}
	
	void Buy2nd()
	{
		ShopManager.instance.Buy(purchaseType2);
		MenuController.instance.BuyMoneyPopupBack();
		gameObject.SetActive(false);
	}
}
