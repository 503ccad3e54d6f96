/*
 * Drives the starter-pack offer popup. When enabled it reads StarterPack.CurrentPack and fills in
 * the store price, car icon, cash amounts and bonus badges. Show activates the popup and takes
 * over the menu back button; Hide deactivates it and gives the back button back. Buy asks the
 * serialized StarterPack to try the purchase, then closes. SetBonuses lets a caller set the life
 * count and badges directly, including the wrong-way badge, which OnEnable does not touch.
 */
using System;
using UnityEngine;

public class PackPopupController : MonoBehaviour
{

    [SerializeField]
    private StarterPack _StarterPack;
    [SerializeField]
    private SpriteRenderer _CarIcon;
    [SerializeField]
    private TextMesh _LifeAmount;
    [SerializeField]
    private TextMesh _CashAmount;
    [SerializeField]
    private TextMesh _CashAmountHard;
    [SerializeField]
    private TextMesh _Price;
    [SerializeField]
    private GameObject _ExtraLife;
    [SerializeField]
    private GameObject _NoAds;
    [SerializeField]
    private GameObject _DoubleCash;
    [SerializeField]
    private GameObject _WrongWay;
    [SerializeField]
    private GameObject _NearMiss;
    [SerializeField]
    private GameObject _Speeding;

    void OnEnable()
    {
        // With no current pack, every field keeps whatever it showed before.
        if (StarterPack.CurrentPack != null)
        {
            // The store product id is a fixed prefix followed by the pack's IAPID; ShopManager
            // turns that id into the price text.
            string id = string.Format("com.syrivex.and.best_moto_race.iap.{0}", StarterPack.CurrentPack.IAPID);
            _Price.text = ShopManager.instance.GetPrice(id);
            // CarOrder indexes the car list directly, so it has to be a valid position in
            // CarsData.instance.cars.
            _CarIcon.sprite = CarsData.instance.cars[StarterPack.CurrentPack.CarOrder].carSprite;
            _LifeAmount.text = StarterPack.CurrentPack.ExtraLife.ToString();
            _ExtraLife.SetActive(StarterPack.CurrentPack.ExtraLife > 0);
            _CashAmount.text = StarterPack.CurrentPack.CashAmount.ToString();
            _CashAmountHard.text = StarterPack.CurrentPack.HardAmount.ToString();
            _NoAds.SetActive(StarterPack.CurrentPack.NoAds != 0);
            _DoubleCash.SetActive(StarterPack.CurrentPack.DoubleCash != 0);
            _Speeding.SetActive(StarterPack.CurrentPack.SpeedingBonus > 0);
            _NearMiss.SetActive(StarterPack.CurrentPack.NearMissBonus > 0);
        }
    }

    void Update()
    {

    }

    /// <summary>
    /// Back action that was active before Show; Hide puts it back.
    /// </summary>
    Action previousBackAction;
    public void Show()
    {
        gameObject.SetActive(true);
        previousBackAction = MenuController.instance.backAction;
        MenuController.instance.backAction = Hide;
    }

    public void SetBonuses(int livesAmount, bool noAds, bool doubleCash, bool wrongWay, bool nearMiss, bool speeding)
    {
        _LifeAmount.text = livesAmount.ToString();
        _ExtraLife.SetActive(livesAmount > 0);
        _NoAds.SetActive(noAds);
        _DoubleCash.SetActive(doubleCash);
        _WrongWay.SetActive(wrongWay);
        _NearMiss.SetActive(nearMiss);
        _Speeding.SetActive(speeding);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        MenuController.instance.backAction = previousBackAction;
    }

    public void Buy()
    {
        // Hide runs as soon as TryBuying returns, without checking its outcome.
        _StarterPack.TryBuying();
        Hide();
    }
}
