/*
 * Shows a popup telling the player how much of a currency they need, with an inline icon for that
 * currency, and activates the matching offer group. Show sets the icon material, the text and the
 * offers before it activates the popup; Close only hides it.
 */
using UnityEngine;

public class BuyCurrencyPopup : MonoBehaviour
{
	[SerializeField]private GameObject hardOffers;
	[SerializeField]private GameObject softOffers;
	[SerializeField]private TextMesh currencyAmountTextMesh;

	public Material coin;
	public Material premium;
	
	public void Show(ShopManager.CurrencyType currencyType, int currencyAmount)
	{
		Adunion4Unity.Instance.LogPlusPlusPlus ("BuyCurrencyPopup.Show---- "+currencyType.ToString());
		MeshRenderer meshRenderer = currencyAmountTextMesh.GetComponent<MeshRenderer>();
		Material[] materials = meshRenderer.materials;
		// The text's quad tag points at material slot 1, so the currency icon is chosen by
		// swapping that slot; reassigning the array below applies the change to the renderer.
		switch (currencyType) {
		case ShopManager.CurrencyType.soft:
			materials[1] = coin;
			break;
		case ShopManager.CurrencyType.hard:
			materials[1] = premium;
			break;
		}
		meshRenderer.materials = materials;
		currencyAmountTextMesh.text = string.Format(Translations.Get("popupTitle_noCashUpgradeLeft"), currencyAmount) + "<quad material=1 size=55/>" + Translations.Get("popupTitle_noCashUpgradeRight");
		switch (currencyType)
		{
		case ShopManager.CurrencyType.soft:
			hardOffers.SetActive(false);
			softOffers.SetActive(true);
			break;
		case ShopManager.CurrencyType.hard:
			hardOffers.SetActive(true);
			softOffers.SetActive(false);
			break;
		}
		
		gameObject.SetActive(true);
	}

	public void Close()
	{
		gameObject.SetActive(false);
	}
}
