/*
 * A tappable sale tile for one bike that shows the bike's sprite, name and premium price. Tapping
 * it shrinks and restores the tile, then starts a purchase: a confirm popup if the player has
 * enough hard currency, otherwise a popup for the missing amount. On confirmation it debits the
 * price, unlocks and saves the bike, and passes the bike id to the quest summary.
 */
using UnityEngine;

public class SuperSaleBike : Multitouchable
{
    public DailyQuestSummaryController dailyQuestSummaryController;
    public SpriteRenderer bikeSprite;
    public TextMesh bikeName;
    public TextMesh hardPrice;

    Vector3 originalScale;
    /// <summary>
    /// A value of -1 means Show has not been called yet, and BuyBike then does nothing.
    /// </summary>
    int bikeId = -1;

    void Awake()
    {
        // The scale is captured once, so the press and release tweens always return to the
        // starting size.
        originalScale = gameObject.transform.localScale;
    }

    public void Show(int _bikeId)
    {
        this.bikeId = _bikeId;
        bikeSprite.sprite = CarsData.instance.cars[bikeId].carSprite;
        bikeName.text = CarsData.instance.cars[bikeId].displayName;
        hardPrice.text = InGameTSVManager.instance.GetCarPremiumPrice(bikeId).ToString();
    }

    public override void OnTouchDown(Vector3 touchPosition)
    {
        SoundManager.instance.PlayButtonSound();
        // The tween ignores time scale, so the press effect still plays when game time is slowed
        // or stopped.
        iTween.ScaleTo(this.gameObject, iTween.Hash("scale", originalScale * 0.9f, "time", 0.2f, "ignoretimescale", true));
    }

    public override void OnTouchUp()
    {
        iTween.ScaleTo(this.gameObject, iTween.Hash("scale", originalScale, "time", 0.2f, "ignoretimescale", true));
        BuyBike();
    }

    public void BuyBike()
    {
        if (bikeId != -1)
        {
            int price = InGameTSVManager.instance.GetCarPremiumPrice(bikeId);
            if (ShopManager.instance.GetMoney(ShopManager.CurrencyType.hard) >= price)
            {
                PopupsController.instance.ShowBuyPopup(Translations.Get("popupTitle_buyBikeConfirm"), () => BuyCarPremium(), null, ShopManager.CurrencyType.hard, price);
            }
            else
            {
                // Example: a price of 50 with 30 hard currency gives a missing amount of 20.
                int missingHardAmount = price - (int)ShopManager.instance.GetMoney(ShopManager.CurrencyType.hard);
                PopupsController.instance.ShowBuyCurrencyPopup(ShopManager.CurrencyType.hard, missingHardAmount);
            }
        }
    }

    void BuyCarPremium()
    {
        int carPrice = InGameTSVManager.instance.GetCarPremiumPrice(bikeId);

        // The bike is unlocked only if the debit succeeds. The price is read again here rather
        // than taken from BuyBike.
        if (ShopManager.instance.DebitBalance(carPrice,
                                       ShopManager.CurrencyType.hard))
        {
            CarsData.carsInfo[bikeId].available = true;
            CarsData.carsInfo[bikeId].Save();
            dailyQuestSummaryController.CheckOffersBottom(bikeId);
        }
    }
}
