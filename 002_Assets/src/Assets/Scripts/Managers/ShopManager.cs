using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MIVEFEN.Connectivity.Internal;
using Prime31;

public class ShopManager : MonoBehaviour, IStoreListener
{
	#region Delegates
	public static event Action<string> purchaseSuccess;

	public static event Action<string> purchaseFailed;
	#endregion

	#region Singleton
	public static ShopManager instance;
	#endregion

	#region IAPManagerHandler
	private static IStoreController m_StoreController;
	private static IExtensionProvider m_StoreExtensionProvider;

	private PurchaseReward _Reward;
	#endregion

	#region MEMBERS
	[SerializeField]
	private Sprite[] _CurrencyIcons;

    public Action succesAction;
	#endregion

	#region PROPERTIES
	public class PurchaseReward
	{
		private int _Amount;
		private CurrencyType _Type;

		public PurchaseReward(int amount, CurrencyType type)
		{
			_Amount = amount;
			_Type = type;
		}

		public string StringAmount { get { return _Amount.ToString("N0"); } }

		public int Amount { get { return _Amount; } }

		public CurrencyType Currency { get { return _Type; } }
	}
	#endregion

	#region MONOBEHAVIOUR METHODS
	void Awake()
	{
		if (instance != null)
			Destroy(gameObject);
		else
		{
			instance = this;
			DontDestroyOnLoad(gameObject);
		}
	}

	void Start()
	{
		InitShop();
		StarterPackManager.Init();
	}
	#endregion

	#region IAP methods
	public enum CurrencyType
	{
		soft,
		hard
	}
	
	public enum PurchaseType
	{
		Hard1,
		Hard2,
		Hard3,
		Soft1,
		Soft2,
		Soft3,
        NoAds,
        DoubleMoney,
        DoubleMoneyNoAds
	}

	public void InitShop()
	{
		if (IsInitialized())
			return;

		Adunion4Unity.Instance.LogPlusPlusPlus("ShopManager.InitShop");
	}

	public void Buy(PurchaseType type)
	{
		_Reward = GetReward(type);

		switch (type)
		{
		case PurchaseType.Hard1:
			BuyProductID("com.syrivex.and.best_moto_race.iap.iap_hard_0");
			break;
		case PurchaseType.Hard2:
			BuyProductID("com.syrivex.and.best_moto_race.iap.iap_hard_1");
			break;
		case PurchaseType.Hard3:
			BuyProductID("com.syrivex.and.best_moto_race.iap.iap_hard_2");
			break;
		
		case PurchaseType.Soft1:
			BuyProductID("com.syrivex.and.best_moto_race.iap.iap_0");
			break;
		case PurchaseType.Soft2:
			BuyProductID("com.syrivex.and.best_moto_race.iap.iap_1");
			break;
		case PurchaseType.Soft3:
			BuyProductID("com.syrivex.and.best_moto_race.iap.iap_2");
			break;

		case PurchaseType.NoAds:
			BuyProductID("com.syrivex.and.best_moto_race.iap.iap_5");
			break;
		case PurchaseType.DoubleMoney:
			BuyProductID("com.syrivex.and.best_moto_race.iap.iap_4");
			break;
		case PurchaseType.DoubleMoneyNoAds:
			BuyProductID("com.syrivex.and.best_moto_race.iap.iap_6");
			break;
		}
	}

	public string GetPrice(string IAPID)
	{
		return GetProductIDPrice(IAPID);
	}

	public string GetPrice(PurchaseType type)
	{
		switch (type)
		{
		case PurchaseType.Hard1:
			return GetProductIDPrice("com.syrivex.and.best_moto_race.iap.iap_hard_0");
		case PurchaseType.Hard2:
			return GetProductIDPrice("com.syrivex.and.best_moto_race.iap.iap_hard_1");
		case PurchaseType.Hard3:
			return GetProductIDPrice("com.syrivex.and.best_moto_race.iap.iap_hard_2");

		case PurchaseType.Soft1:
			return GetProductIDPrice("com.syrivex.and.best_moto_race.iap.iap_0");
		case PurchaseType.Soft2:
			return GetProductIDPrice("com.syrivex.and.best_moto_race.iap.iap_1");
		case PurchaseType.Soft3:
			return GetProductIDPrice("com.syrivex.and.best_moto_race.iap.iap_2");

		case PurchaseType.NoAds:
			return GetProductIDPrice("com.syrivex.and.best_moto_race.iap.iap_5");
		case PurchaseType.DoubleMoney:
			return GetProductIDPrice("com.syrivex.and.best_moto_race.iap.iap_4");
		case PurchaseType.DoubleMoneyNoAds:
			return GetProductIDPrice("com.syrivex.and.best_moto_race.iap.iap_6");
		default:
			return string.Empty;
		}
	}

	public PurchaseReward GetReward(PurchaseType type)
	{
		switch (type)
		{
		case PurchaseType.Hard1:
			return new PurchaseReward(InGameTSVManager.instance.HardAmount(0), CurrencyType.hard);
		case PurchaseType.Hard2:
			return new PurchaseReward(InGameTSVManager.instance.HardAmount(1), CurrencyType.hard);
		case PurchaseType.Hard3:
			return new PurchaseReward(InGameTSVManager.instance.HardAmount(2), CurrencyType.hard);

		case PurchaseType.Soft1:
			return new PurchaseReward(InGameTSVManager.instance.SoftAmount(3), CurrencyType.soft);
		case PurchaseType.Soft2:
			return new PurchaseReward(InGameTSVManager.instance.SoftAmount(4), CurrencyType.soft);
		case PurchaseType.Soft3:
			return new PurchaseReward(InGameTSVManager.instance.SoftAmount(5), CurrencyType.soft);

		default:
			return null;
		}
	}
	#endregion

	public decimal GetMoney(CurrencyType type = CurrencyType.soft)
	{
		return (decimal) VirtualCurrencyManager.GetCurrencyBalance(Currency(type));
	}

	public bool DebitBalance(decimal amount, CurrencyType type = CurrencyType.soft)
	{
		if(VirtualCurrencyManager.DebitBalance(Currency(type), amount))
		{
			Invoke("UpdateAffordNextCar", 0.1f);
			return true;
		}

		return false;
	}

	public void CreditBalance(decimal amount, CurrencyType type = CurrencyType.soft)
	{
		VirtualCurrencyManager.CreditBalance(Currency(type), amount);
	}

	private string Currency(CurrencyType type)
	{
		return type == CurrencyType.hard ? "Premium" : "Money";
	}

	public Sprite CurrencyIcon(CurrencyType type)
	{
		return _CurrencyIcons[(int) type];
	}

	public void ReportPurchase(string purchaseItem)
	{
		if (purchaseItem ==  "com.syrivex.and.best_moto_race.iap.iap_hard_0")
			FacebookCombo.logPurchaseEvent(0.99, "USD");
		else if (purchaseItem ==  "com.syrivex.and.best_moto_race.iap.iap_hard_1")
			FacebookCombo.logPurchaseEvent(1.99, "USD");
		else if (purchaseItem ==  "com.syrivex.and.best_moto_race.iap.iap_hard_2")
			FacebookCombo.logPurchaseEvent(2.99, "USD");
		
		else if (purchaseItem ==  "com.syrivex.and.best_moto_race.iap.iap_0")
			FacebookCombo.logPurchaseEvent(0.99, "USD");
		else if (purchaseItem ==  "com.syrivex.and.best_moto_race.iap.iap_1")
			FacebookCombo.logPurchaseEvent(1.99, "USD");
		else if (purchaseItem ==  "com.syrivex.and.best_moto_race.iap.iap_2")
			FacebookCombo.logPurchaseEvent(2.99, "USD");
		
		else if (purchaseItem ==  "com.syrivex.and.best_moto_race.iap.iap_5")
			FacebookCombo.logPurchaseEvent(0.99, "USD");
		else if (purchaseItem ==  "com.syrivex.and.best_moto_race.iap.iap_4")
			FacebookCombo.logPurchaseEvent(1.99, "USD");
		else if (purchaseItem ==  "com.syrivex.and.best_moto_race.iap.iap_6")
			FacebookCombo.logPurchaseEvent(2.99, "USD");

		else
			FacebookCombo.logPurchaseEvent(4.99, "USD");
	}

	#region IAPManagerHandler
	private bool IsInitialized()
	{
		return m_StoreController != null && m_StoreExtensionProvider != null;
	}
	
	public void BuyProductID(string productId)
	{
        int itemPo = -1;
        switch (productId)
        {
            case "com.syrivex.and.best_moto_race.iap.pack1":
            itemPo = 0;
                break;
            case "com.syrivex.and.best_moto_race.iap.pack2":
            itemPo = 1;
                break;
            case "com.syrivex.and.best_moto_race.iap.pack3":
            itemPo = 2;
                break;
            case "com.syrivex.and.best_moto_race.iap.pack4":
            itemPo = 3;
                break;
            case "com.syrivex.and.best_moto_race.iap.pack5":
            itemPo = 4;
                break;
            case "com.syrivex.and.best_moto_race.iap.pack6":
            itemPo = 5;
                break;
            case "com.syrivex.and.best_moto_race.iap.pack7":
            itemPo = 6;
                break;
            case "com.syrivex.and.best_moto_race.iap.pack8":
            itemPo = 7;
                break;
            case "com.syrivex.and.best_moto_race.iap.iap_0":
            itemPo = 8;
                break;
            case "com.syrivex.and.best_moto_race.iap.iap_1":
            itemPo = 9;
                break;
            case "com.syrivex.and.best_moto_race.iap.iap_2":
           itemPo = 10;
                break;
            case "com.syrivex.and.best_moto_race.iap.iap_4":
            itemPo = 11;
                break;
            case "com.syrivex.and.best_moto_race.iap.iap_5":
            itemPo = 12;
                break;
            case "com.syrivex.and.best_moto_race.iap.iap_6":
            itemPo = 13;
                break;
            case "com.syrivex.and.best_moto_race.iap.iap_hard_0":
            itemPo = 14;
                break;
            case "com.syrivex.and.best_moto_race.iap.iap_hard_1":
            itemPo = 15;
                break;
            case "com.syrivex.and.best_moto_race.iap.iap_hard_2":
            itemPo = 16;
                break;
            default:
                return;
        }
        Adunion4Unity.Instance.Pay(itemPo, productId);

        AdPayCallback.Instance.SetCallback(PaySucCallback);
	}

	public string GetProductIDPrice(string productId)
	{
        string price = string.Empty;
        switch (productId)
        {
            case "com.syrivex.and.best_moto_race.iap.pack1":
                price = "8.99";
                break;
            case "com.syrivex.and.best_moto_race.iap.pack2":
                price = "8.99";
                break;
            case "com.syrivex.and.best_moto_race.iap.pack3":
                price = "10.49";
                break;
            case "com.syrivex.and.best_moto_race.iap.pack4":
                price = "11.99";
                break;
            case "com.syrivex.and.best_moto_race.iap.pack5":
                price = "13.49";
                break;
            case "com.syrivex.and.best_moto_race.iap.pack6":
                price = "14.99";
                break;
            case "com.syrivex.and.best_moto_race.iap.pack7":
                price = "14.99";
                break;
            case "com.syrivex.and.best_moto_race.iap.pack8":
                price = "14.99";
                break;
            case "com.syrivex.and.best_moto_race.iap.iap_0":
                price = "4.49";
                break;
            case "com.syrivex.and.best_moto_race.iap.iap_1":
                price = "7.49";
                break;
            case "com.syrivex.and.best_moto_race.iap.iap_2":
                price = "14.99";
                break;
            case "com.syrivex.and.best_moto_race.iap.iap_3":
                price = "----";
                break;
            case "com.syrivex.and.best_moto_race.iap.iap_4":
                price = "5.99";
                break;
            case "com.syrivex.and.best_moto_race.iap.iap_5":
                price = "5.99";
                break;
            case "com.syrivex.and.best_moto_race.iap.iap_6":
                price = "7.49";
                break;
            case "com.syrivex.and.best_moto_race.iap.iap_hard_0":
                price = "4.99";
                break;
            case "com.syrivex.and.best_moto_race.iap.iap_hard_1":
                price = "8.99";
                break;
            case "com.syrivex.and.best_moto_race.iap.iap_hard_2":
                price = "14.99";
                break;

            default:
                break;
        }

        return "$" + price;
	}
	
	/// Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
	/// Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
	public void RestorePurchases()
	{
		if (!IsInitialized())
		{
			return;
		}
		
		if (Application.platform == RuntimePlatform.IPhonePlayer || 
		    Application.platform == RuntimePlatform.OSXPlayer)
		{
			var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions> ();
			
			apple.RestoreTransactions ((bool result) =>
			                                    {
			}
			);
		}
	}
	
	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		// Purchasing has succeeded initializing. Collect our Purchasing references.
		m_StoreController = controller;
		m_StoreExtensionProvider = extensions;

		StartCoroutine("RestoreOldPacks");

		ConnectivityBase.onNetworkStateChangeEvent -= ChangeNetworkState;
	}
	
	public void OnInitializeFailed(InitializationFailureReason error)
	{
		ConnectivityBase.onNetworkStateChangeEvent += ChangeNetworkState;
	}


	private void ChangeNetworkState(bool state)
	{
		if (state)
		{
			InitShop();
		}
	}

	IEnumerator RestoreOldPacks()
	{
		while (!CarsData.IsInitialized)
			yield return 0;

		while(!IsInitialized())
			yield return 0;

		Product product;
		InGameTSVManager.StarterPack starterpack;
		CarInfo car;

		for (int i = 1; i < 9; i++)
		{
			product = m_StoreController.products.WithID(string.Format("com.syrivex.and.best_moto_race.iap.pack{0}", i));
			if (product != null && product.hasReceipt)
			{
				// Wait for the TSV to load
				while (!InGameTSVManager.instance.IsPackListReady)
					yield return 0;

				starterpack = InGameTSVManager.instance.GetAvailablePack(i - 1);
				
				car = CarsData.carsInfo[starterpack.CarOrder];
				car.available = true;
				car.totalLives = starterpack.ExtraLife + 1;
				
				car.nearMissBonus = 1f + starterpack.NearMissBonus;
				car.speedingBonus = 1f + starterpack.SpeedingBonus;
				car.wrongWayBonus = 1f + starterpack.WrongWayBonus;
				
				car.Save();

				if (starterpack.NoAds > 0)
					PlayerPrefs.SetInt("noAds", 1);
				if (starterpack.DoubleCash > 0)
					PlayerPrefs.SetInt("doubleMoney", 1);
				if (starterpack.NoAds > 0 && starterpack.DoubleCash > 0)
					PlayerPrefs.SetInt("doubleMoneyNoAds", 1);
			}
		}

		for (int i = 1; i < CarsData.carsInfo.Length; i++)
		{
			for (int j = 1; j < 4; j++)
			{
				string productId = string.Format("com.syrivex.and.best_moto_race.iap.health_{0}_{1}", i, j);
				product = m_StoreController.products.WithID(productId);
				
				if (product != null && product.hasReceipt)
				{
					car = CarsData.carsInfo[i - 1];
					car.lives = j;
					car.totalLives = car.lives + 1;
					car.Save();
				}
			}
		}
		
		yield return 0;
	}
	
	/// Called when a purchase completes.
	/// May be called at any time after OnInitialized().
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) 
	{
		bool validPurchase = true; // Presume valid for platforms with no R.V.
		
		// Unity IAP's validation logic is only included on these platforms.
		#if UNITY_ANDROID || UNITY_IOS || UNITY_STANDALONE_OSX
		
		// Prepare the validator with the secrets we prepared in the Editor
		// obfuscation window.
		var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(),
		                                           Application.bundleIdentifier);
		
		try 
		{
			// On Google Play, result has a single product ID.
			// On Apple stores, receipts contain multiple products.
			var result = validator.Validate(args.purchasedProduct.receipt);
		}
		catch (IAPSecurityException) 
		{
			validPurchase = false;

			if (MenuController.instance == null)
				return PurchaseProcessingResult.Complete;

			MenuController.instance.ShowFailedPurchase(Translations.Get("popupTitle_purchaseFailed"));
		}
		
		#endif
		
		if (validPurchase)
		{
			if (args.purchasedProduct.definition.id == "com.syrivex.and.best_moto_race.iap.iap_5")
				PlayerPrefs.SetInt ("noAds", 1);
			else if (args.purchasedProduct.definition.id == "com.syrivex.and.best_moto_race.iap.iap_4")
				PlayerPrefs.SetInt ("doubleMoney", 1);
			else if (args.purchasedProduct.definition.id == "com.syrivex.and.best_moto_race.iap.iap_6")
            {
                PlayerPrefs.SetInt("doubleMoneyNoAds", 1);
                PlayerPrefs.Save();
                if (succesAction != null)
                {
                    succesAction();
                }
            }
			else if (_Reward != null)
				CreditBalance(_Reward.Amount, _Reward.Currency);
			
			PlayerPrefs.Save();

			if (MenuController.instance != null)
				MenuController.instance.UpdateMoney();

			ReportPurchase(args.purchasedProduct.definition.id);

			if (purchaseSuccess != null)
				purchaseSuccess(args.purchasedProduct.definition.id);
		}

		// Indicate we have handled this purchase, we will not be informed
		// of it again.
		return PurchaseProcessingResult.Complete;
	}
	
	/// Called when a purchase fails.
	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason) 
	{
		_Reward = null;

		if (MenuController.instance == null)
			return;
		
		MenuController.instance.ShowFailedPurchase(Translations.Get("popupTitle_purchaseFailed"));

		if (purchaseFailed != null)
			purchaseFailed(product.definition.id);
	}

	public void PaySucCallback(string sku)
	{
		Debug.Log("+++ PaySucCallback id== "+sku);

		if (sku == "com.syrivex.and.best_moto_race.iap.iap_5")
			PlayerPrefs.SetInt ("noAds", 1);
		else if (sku == "com.syrivex.and.best_moto_race.iap.iap_4")
			PlayerPrefs.SetInt ("doubleMoney", 1);
		else if (sku == "com.syrivex.and.best_moto_race.iap.iap_6")
		{
			PlayerPrefs.SetInt("doubleMoneyNoAds", 1);
			PlayerPrefs.Save();
			if (succesAction != null)
			{
				succesAction();
			}
		}
		else if (_Reward != null)
			CreditBalance(_Reward.Amount, _Reward.Currency);
		
		PlayerPrefs.Save();
		
		if (MenuController.instance != null)
			MenuController.instance.UpdateMoney();
		
		ReportPurchase(sku);
		
		if (purchaseSuccess != null)
			purchaseSuccess (sku);
	}
	#endregion
}
