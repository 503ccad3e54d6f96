/*
 * Colour swatch: a touch selects an owned colour, otherwise starts buying it.
 */
using UnityEngine;

public class ColorButton : LockButton
{
    public GarageController garage;
    public int id;

    public override void OnTouchUp()
    {
        if (available)
            garage.SelectColor(this);
        else
            garage.BuyColor(this);
    }

    public void UpdateButton()
    {
        price = InGameTSVManager.instance.GetColorPrice(GarageController.selectedCarIndex, id);
        // Unlocked when free in the table or owned in the selected car's saved flags.
        SetAvailable(price == 0 || CarsData.carsInfo[GarageController.selectedCarIndex].colors[id]);
    }
}
