/*
 * Handles the rating prompt's answers: each reports the choice to the rater and hides the window,
 * and high or low answers add a delayed thanks popup.
 */
using UnityEngine;

public class RaterWindow : MonoBehaviour
{    
    void RateHigh()
    {
        MIVEFEN.Rater.Standard.StandardRaterBase<StandardRater>.Instance.HighAction();
        gameObject.SetActive(false);
        // Invoke looks the method up by name, so renaming ShowThanks silently stops the popup.
        Invoke("ShowThanks", 1f);
    }

    void RateLow()
    {
        MIVEFEN.Rater.Standard.StandardRaterBase<StandardRater>.Instance.LowAction();
        gameObject.SetActive(false);
        Invoke("ShowThanks", 0.5f);
    }

    public void RateLater()
    {
        MIVEFEN.Rater.Standard.StandardRaterBase<StandardRater>.Instance.NoAction();
        gameObject.SetActive(false);
    }

    void ShowThanks()
    {
        MenuController.instance.ShowOneButtonPopup(Translations.Get("rater_feedack"), Translations.Get("button_ok"), MenuController.instance.CloseOneButtonPopup);
    }   
}
