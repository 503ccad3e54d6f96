/*
 * Scene picker. Start loads each button's price from the TSV manager by index. A scene counts as
 * unlocked when it is free or flagged 1 in PlayerPrefs under its scene type name. Buying debits
 * soft currency, saves that flag, then selects the scene.
 */
using UnityEngine;

using System.Xml.Serialization;

public class SceneSelectController : MonoBehaviour {

	public SceneButton[] sceneButtons;

	public GameObject cashBonus;

	private SceneButton sceneToBuy;

	void Start()
	{
		for(int i = 0; i < sceneButtons.Length; ++i)
		{
			sceneButtons[i].price = InGameTSVManager.instance.MapPrice(i);
		}

		UpdateButtons();
	}

	void OnEnable()
	{
		cashBonus.SetActive (Global.playModeType != Global.PlayModeType.free_mode);
	}
	
	void UpdateButtons()
	{
		for (int i = 0; i < sceneButtons.Length; ++i) 
		{
			sceneButtons [i].SetAvailable (sceneButtons[i].price == 0 || PlayerPrefs.GetInt (sceneButtons [i].sceneType.ToString (), 0) == 1);
		}
	}

	public void BuyScene(SceneButton sceneButton)
	{
		// Stored so that the parameterless BuyScene, passed as the confirm callback, knows which
		// scene to charge for.
		sceneToBuy = sceneButton;

		if (ShopManager.instance.GetMoney (ShopManager.CurrencyType.soft) >= sceneButton.price) 
		{
			MenuController.instance.ShowBuyPopup("buy this scene", sceneButton.price, BuyScene, null, ShopManager.CurrencyType.soft);
		}
		else
		{
			// The shortfall to offer: a price of 500 with 320 soft money gives 180.
			int amount = sceneButton.price - (int)ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft);
			MenuController.instance.ShowBuyMoneyPopup(amount, ShopManager.CurrencyType.soft, null);
		}
	}

	public void BuyScene()
	{
		if (ShopManager.instance.DebitBalance (sceneToBuy.price, ShopManager.CurrencyType.soft)) 
		{
			MenuController.instance.UpdateMoney();
			PlayerPrefs.SetInt(sceneToBuy.sceneType.ToString(), 1);
			sceneToBuy.SetAvailable(true);
			SelectScene(sceneToBuy);
		}
	}

	public void SelectScene (SceneButton sceneButton)
	{
		Global.sceneType = sceneButton.sceneType;

		// The first race ever opens steering selection instead of starting the game.
		if (Global.RacesPlayed == 0) 
		{
			MenuController.instance.OpenSteeringSelect();	
		}
		else
		{
			MenuController.instance.StartGame();
		}
	}
}
