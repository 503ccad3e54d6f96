/*
 * Shows a red or green on/off multiplayer status label and shows or hides a set of objects
 * depending on whether the kill switch allows multiplayer. Each enabled instance subscribes its
 * Refresh to a static event, so one call to RefreshUIAction redraws them all.
 */
using System;
using UnityEngine;

public class MultiplayerStoreModeUI : Touchable
{
    [SerializeField]
    private TextMesh text;
    [SerializeField]
    private TextMesh textshadow;
    [SerializeField]
    private GameObject[] HideObjectMultiplayer;
    public Color red;
    public Color green;
    public static event Action RefreshUI;

    private void OnEnable()
    {
        // Refreshing before subscribing makes the label correct as soon as the object is enabled.
        Refresh();
        RefreshUI += Refresh;
    }

    private void OnDisable()
    {
        RefreshUI -= Refresh;
    }

    public override void OnTouchUp()
    {
        Refresh();
    }

    public void Refresh()
    {
        if (!KIllSwitch.multiplayerAvailable())
        {
            Array.ForEach(HideObjectMultiplayer, x => x.SetActive(false));
            // While multiplayer is unavailable the label text and colour keep their last values.
            return;
        }
        else
        {
            Array.ForEach(HideObjectMultiplayer, x => x.SetActive(true));
        }

        // The label turns green only with both an internet connection and a login; losing either
        // shows red.
        if (!Connectivity.IsInternetConnected() || !GPSManager.instance.IsLoggedIn())
        {
            text.text = textshadow.text = LocalizationManager.GetText("off_new");
            text.color = red;
        }
        else
        {
            text.text = textshadow.text = LocalizationManager.GetText("on_new");
            text.color = green;
        }
    }
    public static void RefreshUIAction()
    {
        if (RefreshUI != null)
        {
            RefreshUI();
        }
    }
}
