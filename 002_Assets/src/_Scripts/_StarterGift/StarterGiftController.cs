/*
 * Offers a one-time starter gift of soft currency and a car, or a larger bundle with hard currency
 * if the player watches a rewarded video. Show loads the amounts and car id from StarterGiftData
 * and either opens the popup or, without a cached video or a connection, grants the no-ad gift at
 * once. Every grant path ends in Hide, which writes the claimed flag to PlayerPrefs, so later
 * calls to Show and TryGetWithoutAd do nothing.
 */
using UnityEngine;
using MIVEFEN.Ads;

public class StarterGiftController: MonoBehaviour {

	public GameObject videoOffer;
	public GameObject noVideoOffer;
	public GameObject videoClaimPopup;

	public TextMesh topTitle;
	public TextMesh hardWithAd;
	public TextMesh softWithAd;
	public TextMesh softWithoutAd;
	public SpriteRenderer bikeSprite;

	private int hardWithAdAmount;
	private int softWithAdAmount;
	private int softWithOutAdAmount;
	private int bikeId;

	public void Show() {
        topTitle.text = LocalizationManager.GetText("free_new2") + " " + LocalizationManager.GetText("starter_gift");
        if (!ClaimedStarterGift()) {
			hardWithAdAmount = StarterGiftData.GetHardStart(true);
			softWithAdAmount = StarterGiftData.GetSoftStart(true);
			softWithOutAdAmount = StarterGiftData.GetSoftStart(false);
			bikeId = StarterGiftData.GetCarId(false);

			if (AdManager.Instance.IsRewardedVideoCached() && Connectivity.IsInternetConnected()) {
				// With this switch value the no-ad and video offers are placed at fixed left and
				// right positions; otherwise they keep their scene layout.
				if (KIllSwitch.starterGift == 1)
                {
					noVideoOffer.transform.localPosition = new Vector3(-237.4f, 2f, -1f);
					videoOffer.transform.localPosition = new Vector3(247f, 2f, -1f);
                }
                
				hardWithAd.text = hardWithAdAmount.ToString();
				softWithAd.text = softWithAdAmount.ToString();
				softWithoutAd.text = softWithOutAdAmount.ToString();
				bikeSprite.sprite = CarsData.instance.cars[bikeId].carSprite;
				gameObject.SetActive(true);
			} else {
				GetWithoutAd();
            }
		}
	}

	public void Hide() {
		if (MenuController.instance != null) {
			MenuController.instance.UpdateMoney();
		}
		ClaimStarterGift();
		gameObject.SetActive(false);
		if (PlayerLevelManager.Instance.ShouldShowLevelUpWindow) {
			PlayerLevelManager.Instance.TryShowLevelUpWindow();
		}
	}

	/// <summary>
	/// Rewards are granted only when videoStartGiftCallback is called back, using the amounts that
	/// Show stored.
	/// </summary>
	public void WatchAd() {
        Adunion4Unity.Instance.ShowVideoAd("14");
        AdVedioCallBack.Instance.SetCallback(videoStartGiftCallback);
    }

	/// <summary>
	/// Relies on softWithOutAdAmount and bikeId set by Show; if it is called before Show, both are
	/// 0.
	/// </summary>
	public void GetWithoutAd() {
        Adunion4Unity.Instance.ShowFullScreenAd ("15");
		ShopManager.instance.CreditBalance(new decimal(softWithOutAdAmount), ShopManager.CurrencyType.soft);
		CarInfo newBike = CarsData.carsInfo[bikeId];
		newBike.available = true;
		newBike.Save();
		Hide();
	}

    /// <summary>
    /// Unlike GetWithoutAd, this loads its own amount and car id, so it works without Show; once
    /// the gift is claimed it does nothing.
    /// </summary>
    public void TryGetWithoutAd()
    {
        if (!ClaimedStarterGift())
        {
            softWithOutAdAmount = StarterGiftData.GetSoftStart(false);
            bikeId = StarterGiftData.GetCarId(false);
            ShopManager.instance.CreditBalance(new decimal(softWithOutAdAmount), ShopManager.CurrencyType.soft);
            CarInfo newBike = CarsData.carsInfo[bikeId];
            newBike.available = true;
            newBike.Save();
            Hide();
        }
    }

    void VideoWatched(bool watched) {
		if (watched) {
			ShopManager.instance.CreditBalance(new decimal(hardWithAdAmount), ShopManager.CurrencyType.hard);
			ShopManager.instance.CreditBalance(new decimal(softWithAdAmount), ShopManager.CurrencyType.soft);
			CarInfo newBike = CarsData.carsInfo[bikeId];
			newBike.available = true;
			newBike.Save();
			videoClaimPopup.SetActive(true);
			Hide();
		}
		// Unsubscribes whether or not the video was watched, so each close event is handled only
		// once.
		AdManager.RewardedVideoClosedEvent -= VideoWatched;
	}

	private static void ClaimStarterGift() {
		// 1 marks the gift as claimed; a missing key reads as 0, so a new player counts as
		// unclaimed.
		PlayerPrefs.SetInt("ClaimedStarterGift", 1);
		PlayerPrefs.Save();
	}
	
	public static bool ClaimedStarterGift() {
		return PlayerPrefs.GetInt("ClaimedStarterGift", 0) == 1;
    }

    public void videoStartGiftCallback()
    {
        ShopManager.instance.CreditBalance(new decimal(hardWithAdAmount), ShopManager.CurrencyType.hard);
        ShopManager.instance.CreditBalance(new decimal(softWithAdAmount), ShopManager.CurrencyType.soft);
        CarInfo newBike = CarsData.carsInfo[bikeId];
        newBike.available = true;
        newBike.Save();
        videoClaimPopup.SetActive(true);
        
        Hide();
    }

}
