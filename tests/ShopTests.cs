using System.Linq;
using UnityEngine;
using Xunit;

// Shop and purchases (job 10) through the Android pay SDK the game bills with, and offers (job 11).
public class ShopTests : GameTest
{
    /// <summary>
    /// Prefix of every product id. Each test appends the product suffix.
    /// </summary>
    const string Sku = "com.syrivex.and.best_moto_race.iap.";

    // The pay SDK's answer, as it calls the callback object: "1,<pay id>,<sku>" paid, anything else not.
    static void SdkAnswers(string result) { AdPayCallback.Instance.handleResult(result); }

    /// <summary>
    /// Counts doCharge calls carrying the sku. Comparing counts before and after a tap isolates the
    /// charge that tap made.
    /// </summary>
    static int Charges(string sku)
    {
        return AndroidJavaObject.calls.Count(c => c.methodName == "doCharge" && c.args.Contains(sku));
    }

    [Fact]
    public void ShopPurchaseCreditsOnlyWhenThePaySdkAnswersPaid()
    {
        var mc = OpenMenu();
        Tap(mc.paneMainMenu, "OpenShop");
        var charges = Charges(Sku + "iap_hard_1");
        Tap(mc.paneShop, "Hard2");
        Assert.Equal(charges + 1, Charges(Sku + "iap_hard_1"));
        Step(10);
        // A result starting with 0 means not paid, so no hard currency may be credited.
        SdkAnswers("0,15," + Sku + "iap_hard_1");
        Assert.Equal(0m, ShopManager.instance.GetMoney(ShopManager.CurrencyType.hard));

        Tap(mc.paneShop, "Hard2");
        SdkAnswers("1,15," + Sku + "iap_hard_1");
        // The paid answer credits 300 hard currency and updates the label at once.
        Assert.Equal(300m, ShopManager.instance.GetMoney(ShopManager.CurrencyType.hard));
        Assert.Equal("300", Currency().hardText.text);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void NoAdsPurchaseSetsTheFlagAndHidesItsButtons()
    {
        var mc = OpenMenu();
        Tap(mc.paneMainMenu, "OpenShop");
        Tap(mc.paneShop, "NoAds");
        SdkAnswers("1,12," + Sku + "iap_5");
        Step(3);
        Assert.Equal(1, PlayerPrefs.GetInt("noAds"));
        // The no-ads product grants no soft money. Only its own button hides; the double-money
        // button stays.
        Assert.Equal(0m, ShopManager.instance.GetMoney());
        var shop = mc.paneShop.GetComponent<ShopController>();
        Assert.False(shop.buttonNoAds.activeSelf);
        Assert.True(shop.buttonDoubleMoney.activeSelf);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void TooLittleMoneyPopupSellsTheMissingCurrency()
    {
        var mc = OpenMenu(soft: 100);
        mc.ShowBuyMoneyPopup(400);
        Assert.Contains("400", mc.buyMoneyPopupController.money.text);
        Tap(mc.buyMoneyPopupController.gameObject, "Buy1st");
        Assert.False(mc.buyMoneyPopupController.gameObject.activeSelf);
        // The sku is read from argument 1 of the latest doCharge call, so the paid answer matches
        // whatever the popup charged.
        var sku = AndroidJavaObject.calls.Last(c => c.methodName == "doCharge").args[1].ToString();
        SdkAnswers("1,0," + sku);
        Assert.True(ShopManager.instance.GetMoney() > 100m);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void StarterGiftIsClaimedOnceOnTheSecondSession()
    {
        // A stored count of 1 with the policy accepted lets this boot claim the starter gift: 1000
        // soft currency and bike 1.
        PlayerPrefs.SetInt("sessionsCount", 1);
        PlayerPrefs.SetInt("PrivacyPolicy", 1);
        OpenMenu();
        Assert.True(StarterGiftController.ClaimedStarterGift());
        Assert.Equal(1000m, ShopManager.instance.GetMoney());
        Assert.True(Saved(1).available);

        CloseGame();
        // Opening with 1000 already held leaves 1000, so the gift is not paid twice.
        OpenMenu(soft: 1000);
        Assert.Equal(1000m, ShopManager.instance.GetMoney());
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void StageWithAFreeBikeGivesItOnceWithItsPopup()
    {
        // Two stars on stage 4 earn the free bike. The flag FreeBike4 records that it was given.
        PlayerPrefs.SetInt("stage4", 2);
        var mc = OpenMenu();
        Assert.True(mc.freeBikePopup.gameObject.activeSelf);
        Assert.Equal(CarsData.instance.cars[1].displayName, mc.freeBikePopup.bikeName.text);
        Assert.True(Saved(1).available);
        Assert.Equal(1, PlayerPrefs.GetInt("FreeBike4"));
        // Back closes the popup and returns to the main menu.
        PressBack();
        Assert.False(mc.freeBikePopup.gameObject.activeSelf);
        Assert.True(mc.paneMainMenu.activeSelf);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void FreeBikeAlreadyOwnedGivesTheNextBikeInstead()
    {
        OpenMenu();
        CarsData.carsInfo[1].available = true;
        CarsData.carsInfo[1].Save();
        PlayerPrefs.SetInt("stage4", 1);
        PlayerPrefs.SetInt("version1.10helper4", 1);
        CloseGame();
        var mc = OpenMenu();
        // Bike 1 is owned already, so the popup names bike 2 and grants it.
        Assert.Equal(CarsData.instance.cars[2].displayName, mc.freeBikePopup.bikeName.text);
        Assert.True(Saved(2).available);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void StarterPackOfferShowsByItsRulesAndItsPurchaseGivesBikeAndCurrency()
    {
        // These saved values meet the conditions for offering pack 1.
        PlayerPrefs.SetInt("sessionsCount", 1);
        PlayerPrefs.SetInt("PrivacyPolicy", 1);
        PlayerPrefs.SetInt("ClaimedStarterGift", 1);
        PlayerPrefs.SetInt("racesPlayed", 3);
        PlayerPrefs.SetInt("storyProgress", 1);
        var mc = OpenMenu();
        Tap(mc.paneMainMenu, "OpenGarage");
        StepUntil(() => StarterPack.CurrentPack != null);
        Assert.Equal(1, StarterPack.CurrentPack.ID);
        Assert.True(mc.specialOffer.activeSelf);

        Tap(mc.specialOffer, "ShowPack");
        var popup = Object.FindObjectsOfType<PackPopupController>().Single();
        Assert.True(popup.gameObject.activeSelf);
        Tap(popup.gameObject, "Buy");
        Assert.Equal(1, Charges(Sku + "pack1"));
        SdkAnswers("1,0," + Sku + "pack1");
        // The pack grants bike 2 with 2 lives, 10000 soft, 50 hard and no ads.
        var bike = Saved(2);
        Assert.True(bike.available);
        Assert.Equal(2, bike.totalLives);
        Assert.Equal(10000m, ShopManager.instance.GetMoney());
        Assert.Equal(50m, ShopManager.instance.GetMoney(ShopManager.CurrencyType.hard));
        Assert.Equal(1, PlayerPrefs.GetInt("noAds"));
        // the garage shows the pack bike's bonuses lit, a plain bike's dark
        var garage = mc.garageController;
        // Skips the first SpriteRenderer under Extras and joins the sprite names of the rest, one
        // per bonus mark.
        string Marks() => string.Join(",", garage.GetComponentInChildren<Extras>().GetComponentsInChildren<SpriteRenderer>().Skip(1).Select(m => m.sprite.name));
        Assert.Equal(2, GarageController.selectedCarIndex);
        Assert.False(garage.padlock.activeSelf);
        Assert.Equal("on,on,on", Marks());
        // Stepping back from bike 2 to bike 1 shows a bike without the pack's bonuses.
        Tap(garage.gameObject, "PreviousCar");
        Assert.Equal("off,off,off", Marks());
        Assert.Empty(Exceptions);
    }

    // Pack 3 was on offer and its bike then bought in the garage: the offer moves to the eligible pack 2.
    [Fact]
    public void AnOfferWhoseBikeWasBoughtGivesWayToAnotherEligiblePack()
    {
        OpenMenu();
        CarsData.carsInfo[4].available = true;
        CarsData.carsInfo[4].Save();
        CloseGame();
        // The session, progress and race values make pack 2 eligible. shownPackId 3 records the
        // offer that was showing.
        PlayerPrefs.SetInt("sessionsCount", 5);
        PlayerPrefs.SetInt("PrivacyPolicy", 1);
        PlayerPrefs.SetInt("ClaimedStarterGift", 1);
        PlayerPrefs.SetInt("racesPlayed", 10);
        PlayerPrefs.SetInt("storyProgress", 4);
        PlayerPrefs.SetInt("shownPackId", 3);
        var mc = OpenMenu();
        Tap(mc.paneMainMenu, "OpenGarage");
        StepUntil(() => StarterPack.CurrentPack != null, 60);
        Assert.Equal(2, StarterPack.CurrentPack.ID);
        Assert.Empty(Exceptions);
    }
}
