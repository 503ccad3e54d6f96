/*
 * Drives the garage through its UI as a player would, tapping named buttons and confirming popups.
 * It then checks money through ShopManager, each bike's saved record through Saved, and what the
 * screens show. Each test opens the menu with a given amount of soft or hard money, opens the
 * garage, and ends by asserting that nothing threw. The bike on view is held in the static
 * GarageController.selectedCarIndex, so NextCar and PreviousCar decide which bike the buy, upgrade
 * and paint buttons act on.
 */
using UnityEngine;
using Xunit;

// Garage (job 9): select, buy, upgrade and paint bikes; money is debited and the bike's state saved.
public class GarageTests : GameTest
{
    // A player at level 3, whom the garage's experience in these tests doesn't level up (its reward would add cash).
    public GarageTests() { PlayerPrefs.SetInt("PlayerLevel", 3); }

    [Fact]
    public void BuyUpgradeAndPaintABikeDebitTheirPricesAndAreSaved()
    {
        // The test starts with 10000 soft. The three purchases below cost 8000, 750 and 450,
        // leaving 2000, 1250 and then 800.
        var mc = OpenMenu(soft: 10000);
        var garage = OpenGarage(mc);
        // Bike 1 is not owned yet, so its padlock shows once it is selected.
        Tap(garage.gameObject, "NextCar");
        Assert.Equal(1, GarageController.selectedCarIndex);
        Assert.True(garage.padlock.activeSelf);

        // The purchase goes through the buy popup, and money only moves once that popup's confirm
        // button is tapped.
        Tap(garage.gameObject, "TryBuyCar");
        Tap(mc.popupBuy.gameObject, "BuyPopupConfirm");
        Assert.Equal(2000m, ShopManager.instance.GetMoney());
        Assert.True(Saved(1).available);
        // The soft label groups thousands, so 2000 is shown as 2,000.
        Assert.Equal("2,000", Currency().softText.text);

        // The bar's number is read before the upgrade so the test can check that it grows without
        // fixing its exact value.
        var speedBefore = int.Parse(garage.barSpeed.value.text);
        Tap(garage.gameObject, "buttonSpeedUpgrade");
        Tap(mc.popupBuy.gameObject, "BuyPopupConfirm");
        Assert.Equal(1250m, ShopManager.instance.GetMoney());
        Assert.Equal(1, Saved(1).speed);
        Assert.True(int.Parse(garage.barSpeed.value.text) > speedBefore);

        Tap(garage.gameObject, "ShowColors");
        // The first tap on a colour only previews it, and no popup appears. Tapping the same
        // colour again offers it for sale.
        Tap(garage.gameObject, "ColorButton2");
        Assert.False(mc.popupBuy.gameObject.activeSelf);
        Tap(garage.gameObject, "ColorButton2");
        Tap(mc.popupBuy.gameObject, "BuyPopupConfirm");
        Assert.Equal(800m, ShopManager.instance.GetMoney());
        Assert.Equal(2, Saved(1).color);
        Assert.True(Saved(1).colors[2]);
        var bike = garage.carsObject.GetComponentInChildren<GarageCar>();
        Assert.Equal(CarsData.instance.cars[1].paintColors[2], bike.renderer.material.GetColor("_Color"));

        // With 800 left, the next speed level is unaffordable. The money offer opens instead of
        // the buy popup, and neither the level nor the money changes.
        Tap(garage.gameObject, "ShowUpgrade");
        Tap(garage.gameObject, "buttonSpeedUpgrade");
        Assert.True(mc.buyMoneyPopupController.gameObject.activeSelf);
        Assert.False(mc.popupBuy.gameObject.activeSelf);
        Assert.Equal(1, Saved(1).speed);
        Assert.Equal(800m, ShopManager.instance.GetMoney());
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void BikesMustBeBoughtInOrderAndCancellingKeepsTheMoney()
    {
        // Money is plentiful here, so the refusal below comes from the buying order, not from the
        // price.
        var mc = OpenMenu(soft: 50000);
        var garage = OpenGarage(mc);
        // Two steps forward reach bike 2 while bike 1 is still locked, so the one-button notice
        // appears instead of the buy popup.
        Tap(garage.gameObject, "NextCar");
        Tap(garage.gameObject, "NextCar");
        Tap(garage.gameObject, "TryBuyCar");
        Assert.True(mc.popupOneButton.gameObject.activeSelf);
        Assert.False(mc.popupBuy.gameObject.activeSelf);
        Tap(mc.popupOneButton.gameObject, "OneButtonPopup");
        Assert.False(mc.popupOneButton.gameObject.activeSelf);

        // Bike 1 is next in order, so its buy popup opens. Back cancels it: the money stays 50000,
        // bike 1 stays unowned, and the saved car index reads 1.
        Tap(garage.gameObject, "PreviousCar");
        Tap(garage.gameObject, "TryBuyCar");
        PressBack();
        Assert.False(mc.popupBuy.gameObject.activeSelf);
        Assert.Equal(50000m, ShopManager.instance.GetMoney());
        Assert.False(Saved(1).available);
        Assert.Equal(1, PlayerPrefs.GetInt("car"));
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void PremiumPurchaseAlsoGivesAnExtraLifeAndTimeUpgrade()
    {
        // The player starts with 100 hard. The premium price leaves 20, so it costs 80, and the
        // bike comes with two lives and one extra-time level.
        var mc = OpenMenu(hard: 100);
        var garage = OpenGarage(mc);
        Tap(garage.gameObject, "NextCar");
        Tap(garage.gameObject, "TryBuyCarPremium");
        Tap(mc.popupBuy.gameObject, "BuyPopupConfirm");
        Assert.Equal(20m, ShopManager.instance.GetMoney(ShopManager.CurrencyType.hard));
        var bike = Saved(1);
        Assert.True(bike.available);
        Assert.Equal(2, bike.totalLives);
        Assert.Equal(1, bike.extraTime);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void EveryExtraTimeUpgradeCostsGoldFromTheFirst()
    {
        var mc = OpenMenu(hard: 30);
        var garage = OpenGarage(mc);
        // The extra-time upgrade is priced in hard money from level 0. It costs 10, then 15 for
        // the next level, so 30 drops to 20.
        Assert.Equal("10", garage.buttonBrakeUpgrade.priceText.text);
        Tap(garage.gameObject, "buttonBrakeUpgrade");
        Tap(mc.popupBuy.gameObject, "BuyPopupConfirm");
        Assert.Equal(20, Hard);
        Assert.Equal(1, Saved(0).extraTime);
        Assert.Equal("15", garage.buttonBrakeUpgrade.priceText.text);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void SavedBikePastTheBikeListOpensTheGarageOnTheLastBike()
    {
        var mc = OpenMenu();
        // A saved index equal to the list length is one past the last bike. Opening the garage
        // lands on Length - 1 without any exception.
        PlayerPrefs.SetInt("car", CarsData.carsInfo.Length);
        OpenGarage(mc);
        Assert.Equal(CarsData.carsInfo.Length - 1, GarageController.selectedCarIndex);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void ColourPreviewNotBoughtFallsBackToTheOwnedColour()
    {
        // Only 100 soft, too little for colour 3.
        var mc = OpenMenu(soft: 100);
        var garage = OpenGarage(mc);
        Tap(garage.gameObject, "ShowColors");
        // The first tap previews colour 3 and the second tries to buy it. The money offer opens,
        // and back dismisses it.
        Tap(garage.gameObject, "ColorButton3");
        Tap(garage.gameObject, "ColorButton3");
        Assert.True(mc.buyMoneyPopupController.gameObject.activeSelf);
        PressBack();
        Assert.False(mc.buyMoneyPopupController.gameObject.activeSelf);
        // After declining, colour 0 stays saved and the bike's material shows colour 0, not the
        // previewed one.
        Assert.Equal(0, Saved(0).color);
        var bike = garage.carsObject.GetComponentInChildren<GarageCar>();
        Assert.Equal(CarsData.instance.cars[0].paintColors[0], bike.renderer.material.GetColor("_Color"));
        Assert.Empty(Exceptions);
    }
}
