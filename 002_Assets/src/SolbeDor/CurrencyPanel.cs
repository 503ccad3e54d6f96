using UnityEngine;

public class CurrencyPanel : MonoBehaviour
{
    public enum CurrencyToUpdate
    {
        soft,
        hard,
        both
    }

    public TextMesh softText;
    public TextMesh hardText;

    public void Show()
    {
        gameObject.SetActive(true);
        UpdateCurrency(CurrencyToUpdate.both);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void UpdateCurrency(CurrencyToUpdate currency)
    {
        if (currency != CurrencyToUpdate.hard)
            softText.text = ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft).ToString("N0");
        if (currency != CurrencyToUpdate.soft)
            hardText.text = ShopManager.instance.GetMoney(ShopManager.CurrencyType.hard).ToString("N0");
    }
}
