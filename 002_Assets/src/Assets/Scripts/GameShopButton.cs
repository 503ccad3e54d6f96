/*
 * Shop purchase button: on enable it fills in price and reward text from ShopManager, shrinks
 * while pressed, and on release restores its size and buys only if online and AdManager.blockUI is
 * false.
 */
using UnityEngine;

public class GameShopButton : Multitouchable
{
    public ShopManager.PurchaseType purchaseType;
    public TextMesh priceText;
    public TextMesh purchaseText;
    private Vector3 originalScale;

    private void Awake()
    {
        // Stored once so every press scales relative to the true size, not a partly tweened one.
        this.originalScale = base.gameObject.transform.localScale;
    }

    private void OnEnable()
    {
        this.priceText.text = ShopManager.instance.GetPrice(this.purchaseType);
        if (this.purchaseText != null)
        {
            this.purchaseText.text = ShopManager.instance.GetReward(this.purchaseType).StringAmount;
        }
    }

    public override void OnTouchDown(Vector3 touchPosition)
    {
        SoundManager.instance.PlayButtonSound();
        iTween.ScaleTo(base.gameObject, iTween.Hash(new object[]
        {
            "scale",
            this.originalScale * 0.9f,
            "time",
            0.2f,
            "ignoretimescale",
            true
        }));
    }

    public override void OnTouchUp()
    {
        iTween.ScaleTo(base.gameObject, iTween.Hash(new object[]
        {
            "scale",
            this.originalScale,
            "time",
            0.2f,
            "ignoretimescale",
            true
        }));
        // Offline, the release only restores the scale; no purchase is attempted.
        if (Connectivity.IsInternetConnected())
        {
            if (AdManager.blockUI)
            {
                return;
            }
            ShopManager.instance.Buy(this.purchaseType);
        }
    }
}
