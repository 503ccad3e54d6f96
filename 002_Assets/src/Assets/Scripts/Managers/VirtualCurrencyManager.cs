/*
 * Keeps each currency's balance as a PlayerPrefs integer keyed by the currency name, with a
 * missing key counting as 0; a debit larger than the balance is refused and returns false.
 */
using UnityEngine;

public static class VirtualCurrencyManager
{
	public static int GetCurrencyBalance(string currency)
	{
		return PlayerPrefs.GetInt(currency, 0);
	}

	public static void CreditBalance(string currency, decimal amount)
	{
		PlayerPrefs.SetInt(currency, GetCurrencyBalance(currency) + (int)amount);
	}

	public static bool DebitBalance(string currency, decimal amount)
	{
		int balance = GetCurrencyBalance(currency);
		if (balance < amount)
		{
			return false;
		}
		PlayerPrefs.SetInt(currency, balance - (int)amount);
		return true;
	}
}
