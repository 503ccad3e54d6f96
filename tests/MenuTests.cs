/*
 * Runs the main menu and its panes through taps, back presses and engine messages, and follows
 * race starts up to loader_scene. Pane state is read from the GameObjects MenuController holds and
 * from PaneCurrent. Race choices land in static Global fields (playModeType, sceneType,
 * sceneToLoad, loadingOperation, RacesPlayed). ChooseMode and Locations reach the location list
 * through the garage and the free mode select. Settings are checked in PlayerPrefs so that their
 * saving is covered too.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Main menu (job 4), choosing a stage/mode/location and starting a race (job 5), options (job 15).
public class MenuTests : GameTest
{
    // Back from the Twitter page (the app paused, then resumed) the game pays its reward once and hides the button.
    [Fact]
    public void TwitterPaysItsRewardWhenThePlayerComesBack()
    {
        var mc = OpenMenu(soft: 100);
        var main = mc.paneMainMenu.GetComponent<MainMenuController>();
        // A resume before the button is tapped pays nothing, so soft stays at 100.
        EngineMessage(main, "OnApplicationPause", false);
        Assert.Equal(100, Soft);
        Tap(mc.paneMainMenu, "Twitter");
        // After the tap, a pause followed by a resume pays 1000 once. The second resume adds
        // nothing, so soft ends at 1100 and the button hides.
        EngineMessage(main, "OnApplicationPause", true);
        EngineMessage(main, "OnApplicationPause", false);
        EngineMessage(main, "OnApplicationPause", false);
        Assert.Equal(1100, Soft);
        Assert.False(main.twitterButton.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("twitter"));
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void PanesOpenAndCloseBackWorksAndMoneyShows()
    {
        var mc = OpenMenu(soft: 12345, hard: 67);
        Assert.Same(mc.paneMainMenu, mc.PaneCurrent);
        // Soft groups thousands (12,345), while hard is shown without grouping.
        Assert.Equal("12,345", Currency().softText.text);
        Assert.Equal("67", Currency().hardText.text);

        // each main-menu button opens its pane over the menu, and back closes it again
        foreach (var (button, pane) in new[] { ("OpenOptions", mc.paneOptions), ("OpenShop", mc.paneShop),
                     ("OpenDailyQuest", mc.paneSceneSelect), ("OpenExtraMoney", mc.paneExtraMoney) })
        {
            Tap(mc.paneMainMenu, button);
            // The button name is passed as the assertion message, so a failure names the pane that
            // broke.
            Assert.True(pane.activeSelf, button);
            Assert.False(mc.paneMainMenu.activeSelf, button);
            PressBack();
            Assert.False(pane.activeSelf, button);
            Assert.True(mc.paneMainMenu.activeSelf, button);
        }

        OpenGarage(mc);
        Assert.Same(mc.paneGarage, mc.PaneCurrent);
        // The stage map's return button goes back to the garage rather than the main menu, and
        // back from the garage then reaches the main menu.
        Tap(mc.garageController.buttonPlay, "OpenStageSelect");
        Tap(mc.paneStageSelect, "OpenGarageFromStageSelect");
        Assert.False(mc.paneStageSelect.activeSelf);
        Assert.Same(mc.paneGarage, mc.PaneCurrent);
        PressBack();
        Assert.False(mc.paneGarage.activeSelf);
        Assert.Same(mc.paneMainMenu, mc.PaneCurrent);

        // Back on the main menu opens the two-button popup. Its right button closes it and leaves
        // the menu showing.
        PressBack();
        Assert.True(mc.popupTwoButtons.gameObject.activeSelf);
        Tap(mc.popupTwoButtons.gameObject, "TwoButtonPopupRight");
        Assert.False(mc.popupTwoButtons.gameObject.activeSelf);
        Assert.True(mc.paneMainMenu.activeSelf);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void StoryStageFromGarageSetsModeAndLocationAndLoadsTheRaceThroughTheLoader()
    {
        var mc = OpenMenu();
        OpenGarage(mc);
        Tap(mc.garageController.buttonPlay, "OpenStageSelect");
        Assert.True(mc.paneStageSelect.activeSelf);
        // Twenty steps are run before the map's stage controllers and their free-bike marks are
        // read.
        Step(20);
        // the free bike sheet's stages (4 and 8) carry the free bike mark
        Assert.True(mc.panStageCamera.mapStageControllers[4].freeBike.activeSelf);
        Assert.True(mc.panStageCamera.mapStageControllers[8].freeBike.activeSelf);
        var stage1 = mc.panStageCamera.mapStageControllers[1];
        PlayerPrefs.SetInt("stage1", 0);
        // Touching stage 1's pin sets the static stage id to 1, two-line mode and the suburbs
        // location.
        Tap(stage1.gameObject, "Pin");
        Assert.Equal(1, StageController.s_currentStageID);
        Assert.Equal(Global.PlayModeType.two_line, Global.playModeType);
        Assert.Equal(Global.SceneType.suburbs, Global.sceneType);
        var menu = mc.paneStageMenu.GetComponent<StageMenu>();
        Assert.True(menu.playButton.activeSelf);
        // PlayStage sets Hawaii_Final as the scene to load, starts loading it, raises RacesPlayed
        // to 1, and reaches loader_scene within three steps.
        Tap(menu.playButton, "PlayStage");
        Assert.Equal("Hawaii_Final", Global.sceneToLoad);
        Assert.NotNull(Global.loadingOperation);
        Assert.Equal(1, Global.RacesPlayed);
        StepUntil(() => SceneManager.GetActiveScene().name == "loader_scene", 3);
        Assert.Empty(Exceptions);
    }

    // From the garage: the mode select, its free modes, one of them touched.
    static void ChooseMode(MenuController mc, Global.PlayModeType mode)
    {
        OpenGarage(mc);
        Tap(mc.paneGarage, "OpenModeSelect");
        Assert.True(mc.paneModeSelect.activeSelf);
        Tap(mc.paneModeSelect, "OpenFreeModeSelect");
        Assert.False(mc.paneModeSelect.activeSelf);
        // The mode button is found by its playModeType, so the test does not depend on the order
        // of the buttons.
        Touch(mc.paneFreeModeSelect.GetComponentsInChildren<ModeButton>().First(b => b.playModeType == mode));
        Assert.Equal(mode, Global.playModeType);
        Assert.False(mc.paneFreeModeSelect.activeSelf);
        Step(2);
    }

    /// <summary>
    /// Callers index these buttons by casting a Global.SceneType, so the array order follows that
    /// enum.
    /// </summary>
    static SceneButton[] Locations(MenuController mc)
    {
        Assert.True(mc.paneSceneSelect.activeSelf);
        return mc.paneSceneSelect.GetComponent<SceneSelectController>().sceneButtons;
    }

    [Fact]
    public void ModeAndLocationChoiceStartsTheRaceAfterTheFirstAndLockedLocationsMustBeBought()
    {
        // Unlike the first-ever race test below, which leaves racesPlayed unset, races have
        // already been played here, and no steering pane is expected.
        PlayerPrefs.SetInt("racesPlayed", 3);
        var mc = OpenMenu(soft: 20000);
        ChooseMode(mc, Global.PlayModeType.two_line);
        // Snow is locked, so touching it opens the buy popup. Confirming takes 15000 of the 20000,
        // saves snow as 1, picks the snow location and names Snow_bis as the scene to load.
        Touch(Locations(mc)[(int)Global.SceneType.snow]);
        Assert.True(mc.popupBuy.gameObject.activeSelf);
        Tap(mc.popupBuy.gameObject, "BuyPopupConfirm");
        Assert.Equal(5000m, ShopManager.instance.GetMoney());
        Assert.Equal(1, PlayerPrefs.GetInt("snow"));
        Assert.Equal(Global.SceneType.snow, Global.sceneType);
        Assert.Equal("Snow_bis", Global.sceneToLoad);
        StepUntil(() => SceneManager.GetActiveScene().name == "loader_scene", 3);
        // The test waits for the race scene itself without requiring the race to have started, and
        // checks that the mode survived the scene change.
        WaitForRace(started: false);
        Assert.Equal("Snow_bis", SceneManager.GetActiveScene().name);
        Assert.Equal(Global.PlayModeType.two_line, Global.playModeType);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void FreeRideSetsItsTrafficAndStartsFromItsPlayButton()
    {
        PlayerPrefs.SetInt("racesPlayed", 3);
        var mc = OpenMenu();
        ChooseMode(mc, Global.PlayModeType.free_mode);
        Assert.True(mc.paneFreeRide.activeSelf);
        var slider = mc.paneFreeRide.GetComponentInChildren<Slider>();
        var knob = slider.sliderButton.GetComponent<GameSliderButton>();
        // The knob is pressed, moved 60 units left of the bar's centre, stepped once and released.
        // That position is expected to give a traffic value of 0.2, to three decimals.
        knob.OnTouchDown(Vector3.zero);
        knob.transform.position = slider.sliderBar.transform.position + Vector3.left * 60f;
        Step();
        knob.OnTouchUp();
        Assert.Equal(0.2f, PlayerPrefs.GetFloat("traffic"), 3);
        Tap(mc.paneFreeRide, "Play");
        Assert.NotNull(Global.loadingOperation);
        Assert.Equal(Global.PlayModeType.free_mode, Global.playModeType);
        StepUntil(() => SceneManager.GetActiveScene().name == "loader_scene", 3);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void FirstEverRaceAsksForSteeringBeforeStarting()
    {
        var mc = OpenMenu();
        ChooseMode(mc, Global.PlayModeType.one_line);
        // Index 1 is desert. With no races played, the steering pane opens and nothing starts
        // loading.
        Touch(Locations(mc)[1]);
        Assert.True(mc.paneControllsSelect.activeSelf);
        Assert.Null(Global.loadingOperation);
        Assert.Equal(Global.SceneType.desert, Global.sceneType);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void OptionsChangeSteeringAndVolumesAndGraphicsAndKeepThem()
    {
        var mc = OpenMenu();
        Tap(mc.paneMainMenu, "OpenOptions");
        Step(2);
        var options = mc.paneOptions.GetComponent<OptionsController>();
        // Two toggles land on swipe steering, which is checked as 2 in PlayerPrefs after back
        // leaves the options.
        Tap(mc.paneOptions, "ToggleSteering");
        Tap(mc.paneOptions, "ToggleSteering");
        Assert.Equal(Translations.Get("button_settings_Steer_swipe"), options.textSteering.text);
        foreach (var slider in mc.paneOptions.GetComponentsInChildren<Slider>())
        {
            var knob = slider.sliderButton.GetComponent<SliderButton>();
            knob.OnTouchDown(Vector2.zero);
            var bar = slider.sliderBar.transform.position;
            // The graphics slider is dragged 95 to the right of centre and every other slider 60
            // to the left. The left drag gives 0.2 for music and sound, and the right drag gives
            // graphics 2 and quality level 4.
            knob.transform.position = new Vector3(bar.x + (slider.sliderMode == Slider.SliderMode.graphics ? 95f : -60f), bar.y, bar.z);
            Step();
            knob.OnTouchUp();
        }
        Assert.Equal(0.2f, PlayerPrefs.GetFloat("musicValue"), 3);
        Assert.Equal(0.2f, PlayerPrefs.GetFloat("soundValue"), 3);
        // the sound manager's sources: menu music first, the button sound second, at the slider's share of the scene's level
        var sources = SoundManager.instance.gameObject.GetComponents<AudioSource>();
        Assert.True(sources[0].isPlaying);
        Assert.NotEqual(0f, sources[0].volume);
        // Each source's volume is the slider value times the manager's level, for example 0.2 ×
        // menuVolume for the menu music.
        Assert.Equal(0.2f * SoundManager.instance.menuVolume, sources[0].volume, 3);
        Assert.Equal(0.2f * SoundManager.instance.buttonVolume, sources[1].volume, 3);
        Assert.Equal(2, PlayerPrefs.GetInt("graphics"));
        Assert.Equal(4, QualitySettings.GetQualityLevel());
        PressBack();
        Assert.Equal(2, PlayerPrefs.GetInt("steering"));
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void DebugToolsLogTheRaceToTheDayFileAndStayOutOfReleaseBuilds()
    {
        OpenMenu();
        Global.playModeType = Global.PlayModeType.time_challenge;
        Logger.Instance.StartRace();
        Logger.Instance.Log("Cash = 1200\n");
        Logger.Instance.Log("Cash = 300\n");
        // The log file is named after today's date in yyyy-MM-dd form, under persistentDataPath.
        var file = System.IO.Path.Combine(Application.persistentDataPath, DateTime.Now.ToString("yyyy-MM-dd") + ".txt");
        var lines = System.IO.File.ReadAllLines(file);
        // The file's first line is race 1's header tagged with the mode. The second line is the
        // first entry without its newline, and the third is a header numbered 2 rather than the
        // second entry.
        Assert.StartsWith("Race ID 1 [time_challenge]", lines[0]);
        Assert.Equal("Cash = 1200", lines[1]);
        Assert.StartsWith("Race ID 2 [time_challenge]", lines[2]);

        var debug = Scenes.Add<DebugController>("DebugController");
        Step();
        // Unity's overloaded == reports a destroyed object as null, so the controller is gone
        // after one frame.
        Assert.True(debug == null);

        // GUIGrid.Button returns true for a label listed in GUI.pressed and false for one that is
        // not. The set is cleared afterwards because it is static.
        GUI.pressed.Add("Unlock");
        Assert.True(GUIGrid.Button(2, 3, "Unlock"));
        Assert.False(GUIGrid.Button(2, 4, "Weather"));
        GUI.pressed.Clear();
        Assert.Empty(Exceptions);
    }
}
