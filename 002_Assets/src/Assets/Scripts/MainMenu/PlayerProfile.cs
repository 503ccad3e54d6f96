/*
 * Shows the player's profile panel. ShowProfile runs Init once, points the menu back button at
 * HideProfile, and starts a coroutine that fills in the nickname and stored stats from PlayerPrefs
 * after the frame ends. Init and GetPlayerData start WaitForData, which polls every frame until
 * the social user is authenticated and has an image. It then turns that image into the avatar
 * sprite. HideProfile restores the saved back action and deactivates the panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class PlayerProfile : MonoBehaviour
{

    [SerializeField]
    private SpriteRenderer _Avatar;
    [SerializeField]
    private TextMesh _Nickname;
    [SerializeField]
    private TextMesh _OneWayScore;
    [SerializeField]
    private TextMesh _TwoWayScore;
    [SerializeField]
    private TextMesh _TimeScore;
    [SerializeField]
    private TextMesh _TotalDistance;
    [SerializeField]
    private TextMesh _HighestSpeed;
    [SerializeField]
    private TextMesh _HighestNearMiss;
    [SerializeField]
    private TextMesh _FavouriteCar;
    [SerializeField]
    private TextMesh _TotalCrashes;
    Texture2D _UserImage;
    bool _Initialized;

    public void ShowProfile()
    {
        if (!_Initialized)
        {
            Init();
        }
        // HideProfile restores this saved action when the panel closes.
        backAction = MenuController.instance.backAction;
        MenuController.instance.backAction = HideProfile;
        UpdateProfile();

    }

    void Init()
    {
        // The image can still be null here; WaitForData keeps checking until one appears.
        _UserImage = Social.localUser.image;
        StartCoroutine("WaitForData");
        _Initialized = true;
    }

    void UpdateProfile()
    {
        StartCoroutine("UpdatingProfile");
    }

    public void GetPlayerData()
    {
        // The wait is restarted only while no image has been stored yet.
        if (_UserImage == null)
        {
            StartCoroutine("WaitForData");
        }
    }

    IEnumerator WaitForData()
    {
        while (!Social.localUser.authenticated || Social.localUser.image == null)
        {
            yield return null;
        }
        _UserImage = Social.localUser.image;
        yield return new WaitForEndOfFrame();
        // The sprite covers the whole texture with a centered pivot at 1 pixel per unit, so a
        // 96×96 image becomes 96 units wide.
        _Avatar.sprite = Sprite.Create(_UserImage, new Rect(0, 0, _UserImage.width, _UserImage.height), new Vector2(0.5f, 0.5f), 1);
    }
    Action backAction;
    void HideProfile()
    {
        MenuController.instance.backAction = backAction;
        gameObject.SetActive(false);
    }

    IEnumerator UpdatingProfile()
    {
        yield return new WaitForEndOfFrame();
        _Nickname.text = Social.Active.localUser.userName;
        _OneWayScore.text = PlayerPrefs.GetInt("scoreOneWay", 0).ToString();
        _TwoWayScore.text = PlayerPrefs.GetInt("scoreTwoWay", 0).ToString();
        _TimeScore.text = PlayerPrefs.GetInt("scoreTime", 0).ToString();
        _FavouriteCar.text = Global.FavouriteCarName;
        // The format keeps one decimal and appends " km", so 12.345 shows as "12.3 km".
        _TotalDistance.text = PlayerPrefs.GetFloat("distanceTravelled", 0f).ToString("0.0 km");
        _TotalCrashes.text = PlayerPrefs.GetInt("crashesTotal", 0).ToString();
        // Same pattern with " km/h": 187.06 shows as "187.1 km/h".
        _HighestSpeed.text = PlayerPrefs.GetFloat("maxSpeed", 0).ToString("0.0 km/h");
        _HighestNearMiss.text = PlayerPrefs.GetInt("nearMisses", 0).ToString();
    }
}
