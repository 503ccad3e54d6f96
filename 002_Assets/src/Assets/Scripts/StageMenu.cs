/*
 * Runs the slide-in panel that shows the selected stage's info. Awake registers it with
 * StageController, records its resting x and parks it 350 units to the right. Show refreshes the
 * content, marks the pin selected and, if hidden, slides the panel in over one second. During that
 * slide, SlideCamera keeps the garage camera's viewport fitted between two corner transforms. Hide
 * resets the mode selectors, collapses the camera rect and snaps the panel out, and the hidden
 * flag stops repeated calls from replaying the slide. The multiplayer functions switch between
 * cash and story modes, either pressing the multiplayer button or updating global mode flags and
 * player search.
 */
using UnityEngine;

public class StageMenu : MonoBehaviour
{
    #region SerializedFields

    [SerializeField] SpriteRenderer _ModeIcon;
    /// <summary>
    /// Indexed by (int)Global.playModeType, so every mode value in use needs an entry.
    /// </summary>
    [SerializeField] Sprite[] _ModesIcons;
    [SerializeField] SpriteRenderer _MapImage;
    /// <summary>
    /// Indexed by (int)Global.sceneType.
    /// </summary>
    [SerializeField] Sprite[] _MapImages;
    [SerializeField] TextMesh _StageTime;
    [SerializeField] TextMesh _NearMisses;
    [SerializeField] TextMesh _OneWheel;
    [SerializeField] TextMesh _WrongWay;
    [SerializeField] TextMesh _RecommndedPower;
    [SerializeField] GameObject _StoryModeSelector;
    [SerializeField] GameObject _CashModeSelector;
    [SerializeField] GameObject _UpgradeButton;
    [SerializeField] GameObject _Collider;
    [SerializeField] Color _AvailableMissionColor;
    [SerializeField] Color _UnavailableMissionColor;
    [SerializeField] Camera _GarageCamera;
    [SerializeField] Vector2 minTest;
    [SerializeField] Vector2 maxTest;
    [SerializeField] Vector2 center;
    /// <summary>
    /// Its world position is projected into Camera.main's viewport to set the garage camera's rect.
    /// </summary>
    [SerializeField] Transform _minCornerCamera;
    [SerializeField] Transform _maxCornerCamera;
    [SerializeField] GameObject _spawnedCar;

    [SerializeField] StageMenuBottom _stageBottom;

    #endregion

    #region MultiplayerVariables

    [SerializeField] MultiplayerStoreModeUI StoreModeUI;
    public GameObject playButton;

    #endregion

    /// <summary>
    /// Resting local x, captured in Awake before HideImmediate moves the panel away.
    /// </summary>
    float _InitPos;
    Vector3 _InitPosBox;

    /// <summary>
    /// Starts true to match the offscreen state that Awake sets up.
    /// </summary>
    bool hidden = true;

    void Awake()
    {
        StageController.RegisterStageMenuController(this);
        // Has to run before HideImmediate, which places the panel at this value plus 350.
        _InitPos = transform.localPosition.x;
        HideImmediate();
        SlideCamera();
    }

    void Start()
    {
    }

    private void Update()
    {

    }

    public void UpdateInfo()
    {
        _stageBottom.UpdateReward();

        _ModeIcon.sprite = _ModesIcons[(int)Global.playModeType];
        _MapImage.sprite = _MapImages[(int)Global.sceneType];
        // "F0" drops decimals, so 45.6 shows as "46".
        _StageTime.text = InGameTSVManager.instance.StageInitTime(StageController.s_currentStageID).ToString("F0");
    }

    public void Show()
    {
        StoreModeUI.Refresh();
        UpdateInfo();

        StageController.Current.PinSelected(true);

        // Only the first Show after a hide activates and slides the panel; later calls just
        // refresh the content.
        if (hidden)
        {
            _stageBottom.Show(true, false);

            gameObject.SetActive(true);
            Slide(_InitPos);
            _spawnedCar.SetActive(true);
            hidden = false;
        }
    }

    public void Hide()
    {
        _CashModeSelector.SetActive(false);
        _StoryModeSelector.SetActive(true);
        // An empty Rect gives the garage camera a zero-size viewport, so it draws nothing while
        // the panel is away.
        _GarageCamera.rect = new Rect();

        if (!hidden)
        {
            _stageBottom.Show(false, true);

            // A zero duration makes Slide set the position directly, so SlideCamera is not called
            // on the way out.
            Slide(_InitPos + 350.0f, 0.0f);
            StageController.Current.PinSelected(false);

            hidden = true;
        }
    }

    //multiplayer
    public void LoginButton()
    {
        GetComponent<MultiplayerStage>().LoginButton();
    }

    public void HideImmediate()
    {
        var pos = transform.localPosition;
        pos.x = _InitPos + 350.0f;
        transform.localPosition = pos;

        SlideCamera();
        // Stops any running slide tween, which would otherwise keep moving the panel after this
        // snap.
        iTween.Stop(gameObject);

        _stageBottom.Show(false, true);

        hidden = true;
    }

    public void SetInfo(float stageTime)
    {
        _StageTime.text = stageTime.ToString("F0");
        // Each mission line reads "name: condition" and is tinted by whether that mission is still
        // available.
        _NearMisses.text = string.Format("{0}: {1}", StageController.Current.Overtake.MissionName, StageController.Current.Overtake.ConditionString);
        _NearMisses.color = StageController.Current.Overtake.IsAvailable ? _AvailableMissionColor : _UnavailableMissionColor;
        _OneWheel.text = string.Format("{0}: {1}", StageController.Current.OneWheel.MissionName, StageController.Current.OneWheel.ConditionString);
        _OneWheel.color = StageController.Current.OneWheel.IsAvailable ? _AvailableMissionColor : _UnavailableMissionColor;
        _WrongWay.text = string.Format("{0}: {1}", StageController.Current.WrongWay.MissionName, StageController.Current.WrongWay.ConditionString);
        _WrongWay.color = StageController.Current.WrongWay.IsAvailable ? _AvailableMissionColor : _UnavailableMissionColor;

        var carRecommended = InGameTSVManager.instance.StageGearRecommended(StageController.s_currentStageID);
        _RecommndedPower.text = carRecommended.ToString("N0");
        // "N0" adds group separators and no decimals. The upgrade button appears only when the
        // recommendation beats the selected car's power and Stars is not negative.
        _UpgradeButton.SetActive(carRecommended > InGameTSVManager.instance.GetCarPower(GarageController.selectedCarIndex, GarageController.CurrentCarInfo.speed) && StageController.Current.Stars >= 0);
    }

    void Slide(float targetPos, float duration = 1.0f)
    {
        iTween.Stop(gameObject);
        var pos = transform.localPosition;
        // Any duration of exactly zero snaps the panel instead of tweening it.
        if (duration == 0.0f)
        {
            transform.localPosition = new Vector3(targetPos, pos.y, pos.z);
            return;
        }
        // "onupdate" calls SlideCamera by name on every tween step, so the camera viewport follows
        // the moving panel.
        iTween.MoveTo(gameObject, iTween.Hash("position", new Vector3(targetPos, pos.y, pos.z), "islocal", true, "time", duration, "onupdate", "SlideCamera"));
    }

    void SlideCamera()
    {
        var rect = _GarageCamera.rect;
        var min = Camera.main.WorldToViewportPoint(_minCornerCamera.position);
        var max = Camera.main.WorldToViewportPoint(_maxCornerCamera.position);
        // The two y values are swapped, so the min corner is treated as top-left: viewport points
        // (0.2,0.7) and (0.6,0.3) give a rect from (0.2,0.3) to (0.6,0.7).
        var y = min.y;
        min = new Vector3(min.x, max.y);
        max = new Vector3(max.x, y);
        rect.min = min;
        rect.max = max;
        _GarageCamera.rect = rect;
    }

    #region MultiplayerFunctions

    public void SelectCashMode()
    {
        MultiplayerStoreModeUI.RefreshUIAction();
        // Clears the online opponent before either branch runs.
        Multiplayer.online = null;

        // Already in cash mode, with the stage unlocked and the selected tier equal to stage id +
        // 1, this acts as pressing the multiplayer button; otherwise it switches to cash mode and
        // stops searching.
        if (!Multiplayer.isStoryMode && stageAvailable() && MultiplayerStage.SelectedTier == StageController.s_currentStageID + 1)
        {
            ButtonMultiplayer.Instance.OnTouchUp();
        }
        else
        {
            _StoryModeSelector.SetActive(false);
            _CashModeSelector.SetActive(true);
            Global.isStoryMode = false;
            Multiplayer.isStoryMode = false;
            Multiplayer.StopSearchPlayer();
            MultiplayerStage.Instance.Hide();
        }
    }

    void SelectStoryMode()
    {
        MultiplayerStoreModeUI.RefreshUIAction();


        // The story-mode counterpart, which also requires multiplayer to be enabled and an
        // opponent to be present.
        if (MultiplayerStage.EnableMultiplayer
          && Multiplayer.isStoryMode
          && stageAvailable() 
          && MultiplayerStage.SelectedTier == StageController.s_currentStageID + 1 && Multiplayer.online != null)
        {
            ButtonMultiplayer.Instance.OnTouchUp();
        }
        else
        {
            _CashModeSelector.SetActive(false);
            _StoryModeSelector.SetActive(true);
            Global.isStoryMode = true;

            // A player search starts only once the menu tutorial progress is above zero; before
            // that the multiplayer stage panel is hidden.
            if (PlayerPrefs.GetInt("MenuTutorialProgress", 0) > 0)
            {
                Multiplayer.isStoryMode = true;
                Multiplayer.SearchPlayer();
            }
            else
            {
                MultiplayerStage.Instance.Hide();
            }
        }
    }


    public static bool stageAvailable()
    {
        // For stage id 3 the key is "stage3"; any stored value counts as available, and the -1
        // default marks a missing key.
        return (PlayerPrefs.GetInt("stage" + StageController.s_currentStageID, -1) != -1);
    }
    #endregion

    void BackToUpgrade()
    {
        Hide();
        MenuController.instance.BackStageSelect();
    }

    public void PlayStage()
    {
        PlayerPrefs.SetInt("PrivacyPolicy", 1);
        MenuController.instance.StartGame();
        // Hides with no slide, since the game is starting.
        HideImmediate();
        StageController.Current.PinSelected(false);
    }
}
