/*
 * Popup announcing a free bike: it takes sprite and name from CarsData by bike id and marks itself
 * shown. Claiming hides it and then lets a pending level-up window appear.
 */
using UnityEngine;

public class FreeBikePopup : MonoBehaviour
{
    public SpriteRenderer bikeSprite;
    public TextMesh bikeName;

    public bool isShown;

    public void ShowFreeBikePopup(int bikeId)
    {
        bikeSprite.sprite = CarsData.instance.cars[bikeId].carSprite;
        bikeName.text = CarsData.instance.cars[bikeId].displayName;
        isShown = true;
        gameObject.SetActive(true);
    }

    public void Claim()
    {
        isShown = false;
        gameObject.SetActive(false);
        if (PlayerLevelManager.Instance.ShouldShowLevelUpWindow)
        {
            PlayerLevelManager.Instance.TryShowLevelUpWindow();
        }
    }
}
