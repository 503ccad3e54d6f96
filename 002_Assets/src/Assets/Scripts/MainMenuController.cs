/*
 * Handles main-menu buttons for leaderboards, achievements and a Twitter link, showing a
 * no-internet popup when offline. Leaderboards and achievements open directly when logged in, or
 * start a login and set a flag. Opening the Twitter link sets a flag; the next resume then pays a
 * one-time reward and hides the button for good.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenuController : MonoBehaviour
{
    public GameObject twitterButton;
    private bool showLeaderBoards;
    private bool showAchievments;
    private bool twitterShowed;
    private void Start()
    {
        // A stored 1 means the Twitter reward was already paid, so the button stays hidden.
        if (PlayerPrefs.GetInt("twitter", 0) == 1)
        {
            this.twitterButton.SetActive(false);
        }
        Adunion4Unity.Instance.CloseBanner();
    }
    private void LeaderBoards()
    {
        if (!Connectivity.IsInternetConnected())
        {
            string text = LocalizationManager.GetText("no_internet");
            MenuController.instance.ShowOneButtonPopup(text, "BACK", new Action(MenuController.instance.CloseOneButtonPopup));
        }
        else
        {
            if (GPSManager.instance.IsLoggedIn())
            {
                GPSManager.instance.OpenLeaderboards(GPSManager.LeaderboardType.OneWay);
            }
            else
            {
                // Starts a login and sets showLeaderBoards instead of opening the leaderboard now.
                GPSManager.instance.LogIn(false);
                this.showLeaderBoards = true;
            }
        }
    }
    private void Achievments()
    {
        if (!Connectivity.IsInternetConnected())
        {
            string text = LocalizationManager.GetText("no_internet");
            MenuController.instance.ShowOneButtonPopup(text, "BACK", new Action(MenuController.instance.CloseOneButtonPopup));
        }
        else
        {
            if (GPSManager.instance.IsLoggedIn())
            {
                GPSManager.instance.OpenAchievments();
            } else
            {
                // Starts a login and sets showAchievments instead of opening achievements now.
                GPSManager.instance.LogIn(false);
                this.showAchievments = true;
            }
        }
    }
    private void Rate()
    {

    }
    private void OnApplicationPause(bool pauseStatus)
    {
        // Pays out only on resume and only after Twitter opened the link, which sets
        // twitterShowed.
        if (!pauseStatus && this.twitterShowed)
        {
            int twitterReward = 1000;
            ShopManager.instance.CreditBalance(twitterReward, ShopManager.CurrencyType.soft);
            MenuController.instance.UpdateMoney();
            string text = "CONGRATULATIONS!\nYOU HAVE WON ";
            text += twitterReward.ToString();
            text += " CASH";
            MenuController.instance.ShowOneButtonPopup(text, "BACK", new Action(MenuController.instance.CloseOneButtonPopup));
            // Saving 1 hides the button on later launches too; clearing twitterShowed stops a
            // second payout.
            PlayerPrefs.SetInt("twitter", 1);
            this.twitterButton.SetActive(false);
            this.twitterShowed = false;
        }
    }
    private void Twitter()
    {
        if (!Connectivity.IsInternetConnected())
        {
            string text = LocalizationManager.GetText("no_internet");
            MenuController.instance.ShowOneButtonPopup(text, "BACK", new Action(MenuController.instance.CloseOneButtonPopup));
        }
        else
        {
            Application.OpenURL("https://twitter.com/examplestudio");
            // Marks the link as opened so the next resume grants the reward.
            this.twitterShowed = true;
        }
    }
    private void Update() { }
    private Transform m_HitTransform;
    private GameObject go;
    private GameObject go2;
    private GameObject go3;
}
