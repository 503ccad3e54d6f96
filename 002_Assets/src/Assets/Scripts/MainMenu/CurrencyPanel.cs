/*
 * Menu panel that shows soft and hard currency from ShopManager with group separators; 1234567
 * shows as 1,234,567 in an English culture. Both texts are updated whatever currency is passed.
 */
using UnityEngine;

public class CurrencyPanel : MonoBehaviour
{
    public enum CurrencyToUpdate
    {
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
        softText.text = ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft).ToString("N0");
        hardText.text = ShopManager.instance.GetMoney(ShopManager.CurrencyType.hard).ToString("N0");
    }
}
