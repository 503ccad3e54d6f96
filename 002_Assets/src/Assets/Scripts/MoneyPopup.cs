/*
 * Shows only the currency object whose array index equals the currency enum's integer value.
 */
using UnityEngine;

public class MoneyPopup : MonoBehaviour
{
	[SerializeField]
	private GameObject[] _Currencies;

	protected void SetCurrency(ShopManager.CurrencyType type)
	{
		for (int i = 0; i < _Currencies.Length; ++i) 
		{
			_Currencies[i].SetActive(i == (int)type);
		}
	}
}
