/*
 * Touchable garage button that shows its serialized price as text and can hide it.
 */
using UnityEngine;

public class GarageButton : Touchable
{
    public TextMesh priceText;
    public int price;

    private void Start()
    {
        this.priceText.text = this.price.ToString();
    }

    public void ShowPrice(bool value)
    {
        this.priceText.gameObject.SetActive(value);
    }
}
