using System;
using UnityEngine;
#if UNITYPURCHARSING_ENABLE
using UnityEngine.Purchasing;
#endif
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class MultiplayerStage : MonoBehaviour
{
    [Header("Local Player")]
    public GameObject LocalPlayer;
    public Image AvatarLocalPlayer;
    public Text NameLocalPlayer;
    public Text PositionLocalPlayer;
    public Text PowerLocalPlayer;

    [Header("Player Online")]
    public GameObject OnlinePlayer;
    public Image AvatarOnlinePlayer;
    public Text NameOnlinePlayer;
    public Text PositionOnlinePlayer;
    public Text PowerOnlinePlayer;

    [Header("Comparison")]
    public GameObject ComparisonUp;
    public GameObject ComparisonDown;
    public Text ComparisonText;


    [Header("Other object")]
    public GameObject Refresh;
    public GameObject Offline;
    public GameObject NoLogin;
    public GameObject Vs;
    public GameObject Lock;

    public static event Action EnableObjectMultiplayer;
    public static event Action DisableObjectMultiplayer;
    public Sprite DefaultAvatar;

    public static MultiplayerStage Instance;

    public static bool EnableMultiplayer;

    public static int? SelectedTier;

    void Start()
    {
        Instance = this;
    }

    private void OnEnable()
    {
        EnableObjectMultiplayer += EnableMulti;
        DisableObjectMultiplayer += DisableMulti;
        Multiplayer.RegisterMultiplayerStage(this);
        if (!Multiplayer.isStoryMode || !TutorialController.tutorialOn || !KIllSwitch.multiplayerAvailable())
        {
            Hide();
        }
        RefreshLocalAvatar();
    }

    private void OnDisable()
    {
        Multiplayer.UnregisterMultiplayerStage();
        EnableObjectMultiplayer -= EnableMulti;
        DisableObjectMultiplayer -= DisableMulti;
        RefreshUI();
    }

    bool loginButtonClicked;
    public void SignedInEvent()
    {
        if (!loginButtonClicked)
        {
            return;
        }
        Multiplayer.RetrySearchPlayer();
        loginButtonClicked = false;
    }

    public void LoginButton()
    {
        loginButtonClicked = true;
        #region Real Android Login
        if (!Connectivity.IsInternetConnected())
        {
            var message = "PLEASE CHECK YOUR CONNECTION \nAND SIGN IN TO GAME SERVICES";
            if (MenuController.instance != null)
            {
                MenuController.instance.ShowOneButtonPopup(message, "BACK", delegate
                {
                    MenuController.instance.CloseOneButtonPopup();
                    LeaderboardUI.instance.ShowReconnect();
                });
            }
        }
        else
        {
            if (!Social.localUser.authenticated)
            {
                Social.localUser.Authenticate((success) =>
                {
                    if (!success)
                    {
                        return;
                    }
                    SignedInEvent();
                });
            }
        }
        #endregion
    }

    public void EnableMulti()
    {
        EnableMultiplayer = true;
    }

    public void DisableMulti()
    {
        EnableMultiplayer = false;
    }

    public static void RefreshUI()
    {
        if (Instance != null)
        {
            Instance.RefreshUI(CheckConnectivity());
        }
    }

    public void RefreshUI(bool connect)
    {
        if (!connect)
        {
            OfflineGame();
        }
        else
        {
            RefreshGame();
        }
        PowerLocalPlayer.text = LocalizationManager.GetText("power_new2") + " " + InGameTSVManager.instance.GetCarPower(GarageController.selectedCarIndex, GarageController.CurrentCarInfo.speed).ToString();
        PositionLocalPlayer.text = "- " + LocalizationManager.GetText("position_mult_new");
    }

    static bool CheckConnectivity()
    {
        return Connectivity.IsInternetConnected();
    }

    public void NoAuthorization()
    {
        if (!KIllSwitch.multiplayerAvailable()) return;
        Vs.SetActive(true);
        LocalPlayer.SetActive(true);
        OnlinePlayer.SetActive(false);
        Refresh.SetActive(false);
        Offline.SetActive(false);
        Lock.SetActive(false);
        NoLogin.SetActive(true);
        PositionLocalPlayer.text = "- " + LocalizationManager.GetText("position_mult_new");
        if (EnableObjectMultiplayer != null) EnableObjectMultiplayer();
        MultiplayerStoreModeUI.RefreshUIAction();
        Multiplayer.endSearch = true;
    }

    public void OfflineGame()
    {
        if (!KIllSwitch.multiplayerAvailable()) return;
        Vs.SetActive(true);
        LocalPlayer.SetActive(true);
        OnlinePlayer.SetActive(false);
        Refresh.SetActive(false);
        NoLogin.SetActive(false);
        Lock.SetActive(false);
        Offline.SetActive(true);
        AvatarLocalPlayer.sprite = DefaultAvatar;
        PositionLocalPlayer.text = "- " + LocalizationManager.GetText("position_mult_new");
        if (EnableObjectMultiplayer != null) EnableObjectMultiplayer();
        MultiplayerStoreModeUI.RefreshUIAction();
        Multiplayer.endSearch = true;
    }

    public void RefreshGame()
    {
        if (!KIllSwitch.multiplayerAvailable()) return;
        PositionLocalPlayer.text = "- " + LocalizationManager.GetText("position_mult_new");
        Vs.SetActive(true);
        LocalPlayer.SetActive(true);
        OnlinePlayer.SetActive(false);
        Refresh.SetActive(true);
        Offline.SetActive(false);
        Lock.SetActive(false);
        NoLogin.SetActive(false);
        if (DisableObjectMultiplayer != null) DisableObjectMultiplayer();
        MultiplayerStoreModeUI.RefreshUIAction();
        Multiplayer.endSearch = false;
    }

    public void LockStage()
    {
        if (!KIllSwitch.multiplayerAvailable())
        {
            return;
        }
        PositionLocalPlayer.text = "- " + LocalizationManager.GetText("position_mult_new");
        Vs.SetActive(true);
        LocalPlayer.SetActive(true);
        OnlinePlayer.SetActive(false);
        Refresh.SetActive(false);
        Offline.SetActive(false);
        Lock.SetActive(true);
        NoLogin.SetActive(false);
        MultiplayerStoreModeUI.RefreshUIAction();
        Multiplayer.endSearch = false;
    }

    public void Hide()
    {
        MultiplayerStoreModeUI.RefreshUIAction();
        PositionLocalPlayer.text = "- " + LocalizationManager.GetText("position_mult_new");
        if (Vs != null)
        {
            Vs.SetActive(false);
        }
        LocalPlayer.SetActive(false);
        OnlinePlayer.SetActive(false);
        Refresh.SetActive(false);
        Offline.SetActive(false);
        Lock.SetActive(false);
        NoLogin.SetActive(false);
        if (EnableObjectMultiplayer != null) EnableObjectMultiplayer();
        MultiplayerStoreModeUI.RefreshUIAction();
        Multiplayer.endSearch = true;
    }

    public void RefreshOnlineAvatar()
    {
        if (!KIllSwitch.multiplayerAvailable())
        {
            return;
        }
        AvatarOnlinePlayer.sprite = (!Multiplayer.online.AvatarIsReady()) ? DefaultAvatar : Multiplayer.online.getAvatar();
    }

    public void RefreshLocalAvatar()
    {
        if (!KIllSwitch.multiplayerAvailable())
        {
            return;
        }
        if (Multiplayer.local == null)
        {
            return;
        }
        AvatarLocalPlayer.sprite = (!Multiplayer.local.AvatarIsReady()) ? DefaultAvatar : Multiplayer.local.getAvatar();
    }

    public void ShowPlayer(MultiplayerUser local, MultiplayerUser online)
    {
        MultiplayerStoreModeUI.RefreshUIAction();
        Refresh.SetActive(false);
        Vs.SetActive(true);
        Offline.SetActive(false);
        LocalPlayer.SetActive(true);
        OnlinePlayer.SetActive(true);
        Lock.SetActive(false);
        NoLogin.SetActive(false);
        EnableObjectMultiplayer();
        EnableMulti();
        NameLocalPlayer.text = LocalizationManager.GetText("you_new");
        PositionLocalPlayer.text = ((local.position != null) && (local.position > 0)) ? local.position + " " + LocalizationManager.GetText("position_mult_new") : "- " + LocalizationManager.GetText("position_mult_new");
        PowerLocalPlayer.text = LocalizationManager.GetText("power_new2") + " " + local.power;
        NameOnlinePlayer.text = online.getName();
        PositionOnlinePlayer.text = online.position + " " + LocalizationManager.GetText("position_mult_new");
        PowerOnlinePlayer.text = LocalizationManager.GetText("power_new2") + " " + online.power;
        RefreshOnlineAvatar();
        int? positionGap = (local.position - online.position);
        if (positionGap != null)
        {
            ComparisonText.text = Mathf.Abs((int)positionGap).ToString();
            if ((positionGap != null) && ((int)positionGap > 0))
            {
                ComparisonUp.SetActive(true);
                ComparisonDown.SetActive(false);
            }
            else
            {
                ComparisonUp.SetActive(false);
                ComparisonDown.SetActive(true);
            }
        }
        else
        {
            ComparisonText.text = string.Empty;
            ComparisonUp.SetActive(false);
            ComparisonDown.SetActive(false);
        }
        Multiplayer.endSearch = true;
    }
}
