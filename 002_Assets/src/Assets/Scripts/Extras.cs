/*
 * Shows the current car's extras: a life count text such as 3x, plus indicators switched on when
 * lives are above zero and when each bonus multiplier is above 1.
 */
using UnityEngine;

public class Extras : MonoBehaviour
{
    [SerializeField]
    private TextMesh _LifeAmount;
    [SerializeField]
    private ToggleColor _Life;
    [SerializeField]
    private ToggleSprite _NearMiss;
    [SerializeField]
    private ToggleSprite _Speeding;
    [SerializeField]
    private ToggleSprite _WrongWay;

    public void UpdateFields()
    {
        this._LifeAmount.text = string.Format("{0}x", GarageController.CurrentCarInfo.totalLives);
        this._Life.SetActive(GarageController.CurrentCarInfo.totalLives > 0);
        // A multiplier of exactly 1 counts as no bonus, so its indicator stays off.
        this._NearMiss.SetActive(GarageController.CurrentCarInfo.nearMissBonus > 1f);
        this._Speeding.SetActive(GarageController.CurrentCarInfo.speedingBonus > 1f);
        this._WrongWay.SetActive(GarageController.CurrentCarInfo.wrongWayBonus > 1f);
    }
}
