using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Jobs 12 (daily quests), 13 (daily bonus), 14 (player level) and 16's menu tutorial.
public class ProgressTests : GameTest
{
    public ProgressTests()
    {
        FreshStatics();
        RegisterProgressParts();
    }

    internal static void RegisterProgressParts()
    {
        KIllSwitch.configUrl = "file:///nonexistent/killswitch.json"; // no wait on a real request; the shipped config applies
        SceneManager.AddSceneBuilder(Scenes.First, FirstWithProgressParts);
        SceneManager.AddSceneBuilder("MainMenu", MainMenuWithProgressParts);
    }

    // Host/Scenes.cs leaves the first scene's Multiplayer to be destroyed with the scene; it must live on (to move there).
    static void FirstWithProgressParts()
    {
        typeof(Scenes).GetMethod("BuildFirst", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
        UnityEngine.Object.DontDestroyOnLoad(UnityEngine.Object.FindObjectOfType<Multiplayer>().gameObject);
    }

    // Parts of the MainMenu scene that Host/Scenes.MainMenu.cs doesn't set yet (to move there): the level-up
    // window's video button box and its spin-box and reward-picture prefabs, the menu tutorial's hands (hidden),
    // stage-map content (an Animation with a clip) and buy popup, and the avatar popup's buttons.
    internal static void MainMenuWithProgressParts()
    {
        typeof(Scenes).GetMethod("BuildMainMenu", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
        var mc = UnityEngine.Object.FindObjectOfType<MenuController>();
        var window = mc.playerLevelWindow;
        if (window.watchVideoButton == null)
        {
            window.watchVideoButton = new GameObject("watchVideoButton");
            window.watchVideoButton.transform.SetParent(window.transform, false);
            window.watchVideoButton.AddComponent<BoxCollider>();
        }
        var spin = (GameObject)Resources.Load("Prefabs/PlayerLevel/spin_box_player_level_current");
        if (spin.GetComponent<PlayerLevelSpinBox>() == null) spin.AddComponent<PlayerLevelSpinBox>();
        var grafs = (GameObject)Resources.Load("Prefabs/PlayerLevel/PlayerLevelRewardGrafMap");
        if (grafs.GetComponent<PlayerLevelRewardGrafMap>() == null)
            grafs.AddComponent<PlayerLevelRewardGrafMap>().rewardGraf = new[] { "cash_small", "cash_medium", "cash_big", "gold_small", "gold_medium", "bike" }
                .Select(n => { var g = new GameObject(n); g.transform.SetParent(grafs.transform, false); return g; }).ToArray();
        var tutorial = mc.menuTutorialController;
        if (Field<GameObject>(tutorial, "stageMenuContent") == null)
        {
            var content = new GameObject("stageMenuContent");
            content.transform.SetParent(mc.paneStageSelect.transform, false);
            content.AddComponent<Animation>().clip = new AnimationClip { name = "StageMenuIn" };
            SetField(tutorial, "stageMenuContent", content);
        }
        foreach (var hand in new[] { "handPlayMenu", "handGarage", "handStageMode", "handPlay", "handGarageSpeed", "handGarageSpeedBuy", "blendSelectStageUI", "privacyPolicy" })
            if (Field<GameObject>(tutorial, hand) == null)
            {
                var go = new GameObject(hand);
                go.transform.SetParent(tutorial.transform, false);
                go.SetActive(false);
                SetField(tutorial, hand, go);
            }
        if (mc.avatarPopup.avatarButtons == null || mc.avatarPopup.avatarButtons.Length == 0)
        {
            mc.avatarPopup.avatarSprites = Enumerable.Range(0, 3).Select(i => new Sprite()).ToArray();
            mc.avatarPopup.avatarButtons = Enumerable.Range(0, 3).Select(i =>
            {
                var b = new GameObject("AvatarButton" + i).AddComponent<AvatarButton>();
                b.transform.SetParent(mc.avatarPopup.transform, false);
                return b;
            }).ToArray();
        }
        if (Field<GameObject>(tutorial, "buyPopup") == null) SetField(tutorial, "buyPopup", mc.popupBuy.gameObject);
    }

    static T Field<T>(object target, string name)
    {
        return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);
    }

    static void SetField(object target, string name, object value)
    {
        target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    // A new process starts with the statics' initial values; the base class only drops object references.
    internal static void FreshStatics()
    {
        typeof(MenuController).GetField("firstTime", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, true);
        Global.loaderDone = Global.garageFirst = Global.shopFirst = Global.StageSelectFirst = false;
        Global.menuTutorialRunning = Global.canShowRater = Global.isStoryMode = false;
        Global.KIllSwitchFirstSesion = true;
        Global.playModeType = Global.PlayModeType.one_line;
        Multiplayer.isStoryMode = true;
        Multiplayer.online = Multiplayer.local = null;
        Multiplayer.PinSettings = null;
        Multiplayer.pause = Multiplayer.endSearch = Multiplayer.tutorialOn = TutorialController.tutorialOn = false;
        typeof(Multiplayer).GetField("lastTier", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        MultiplayerStage.EnableMultiplayer = false;
        MultiplayerStage.SelectedTier = null;
        foreach (var e in new[] { typeof(MultiplayerStage).GetField("EnableObjectMultiplayer", BindingFlags.Static | BindingFlags.NonPublic),
            typeof(MultiplayerStage).GetField("DisableObjectMultiplayer", BindingFlags.Static | BindingFlags.NonPublic),
            typeof(MultiplayerStoreModeUI).GetField("RefrashUI", BindingFlags.Static | BindingFlags.NonPublic) })
            e.SetValue(null, null);
        StageController.s_currentStageID = 0;
        LocalizationManager.Init(); // its static constructor's work, undone by the base's clearing of object statics
    }

    static long Soft => (long)ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft);
    static long Hard => (long)ShopManager.instance.GetMoney(ShopManager.CurrencyType.hard);

    // The daily race as the menu's DailyQuest starts it (the call its play button names): a quest drawn, the
    // race scene loaded through the loader.
    static DailyQuestMissionInfo StartDailyRace()
    {
        UnityEngine.Object.FindObjectOfType<DailyQuest>().Invoke("PlayDailyQuest", 0f);
        Step();
        Assert.Equal(Global.PlayModeType.daily_race, Global.playModeType);
        StepUntil(() => GameController.instance != null && GameController.instance.GameStarted, 900);
        return DailyQuestsManager.GetDailyQuestMissionInfo();
    }

    // The bike meets the quest's missions and crosses the finish line.
    static void FinishDailyRace(DailyQuestRaceInfo race, bool missionsDone)
    {
        var game = GameController.instance;
        if (missionsDone)
        {
            game.playerObj.overTaked = race.overtake;
            OneWheelDrivingButton.s_DistanceTravelled = race.oneWheel;
            game.wrongWayDistance = race.wrongWay;
        }
        var pos = game.playerObj.transform.position;
        game.playerObj.transform.position = new Vector3(game.StartPlayerCarPosition + (race.finishDistance + 10) * 1.33f, pos.y, pos.z);
        StepUntil(() => game.gameOver, 30);
    }

    [Fact]
    public void WonDailyRaceAdvancesQuestAndPaysItsReward()
    {
        Boot();
        long soft = Soft, hard = Hard;
        var info = StartDailyRace();
        Assert.Equal(0, DailyQuestsManager.GetDailyRacersWinInDay());
        FinishDailyRace(info.dailyQuestRaceInfo, true);

        Assert.True(GameInterface.instance.dailyQuestSummaryController.gameObject.activeSelf);
        Assert.Equal(1, DailyQuestsManager.GetDailyRacersWinInDay());
        Assert.Equal(soft + info.dailyReward.soft, Soft);
        Assert.Equal(hard + info.dailyReward.hard, Hard);
        Assert.Equal(InGameTSVManager.instance.ExpForWinDaily(info.raceId), PlayerLevelManager.Instance.PlayerExpOverall);
        Assert.False(DailyQuestsManager.WaitForDaily());
    }

    [Fact]
    public void LostDailyRaceStartsCooldownThatARewardedVideoSkips()
    {
        Boot();
        long soft = Soft;
        var info = StartDailyRace();
        FinishDailyRace(info.dailyQuestRaceInfo, false);
        Assert.Equal(0, DailyQuestsManager.GetDailyRacersWinInDay());
        Assert.Equal(soft, Soft);
        Assert.True(DailyQuestsManager.WaitForDaily());

        var summary = GameInterface.instance.dailyQuestSummaryController;
        summary.SendMessage("BackToMenu");
        StepUntil(() => MenuController.instance != null, 600);
        Step(3);
        var quest = UnityEngine.Object.FindObjectOfType<DailyQuest>();
        Assert.False(quest.play.activeSelf);
        quest.WatchVideo();
        AdVedioCallBack.Instance.handleResult("1");
        Assert.False(DailyQuestsManager.WaitForDaily());
        Assert.True(quest.play.activeSelf);
    }

    [Fact]
    public void LastWinOfTheDayPaysStreakRewardAndClosesTheDay()
    {
        PlayerPrefs.SetInt("dailyProgress" + DateTime.Now.Date, 2);
        Boot();
        long soft = Soft, hard = Hard;
        var maxReward = DailyQuestsManager.GetDailyMaxReward();
        var info = StartDailyRace();
        FinishDailyRace(info.dailyQuestRaceInfo, true);

        Assert.Equal(soft + info.dailyReward.soft + maxReward.soft, Soft);
        Assert.Equal(hard + info.dailyReward.hard + maxReward.hard, Hard);
        Assert.True(GameInterface.instance.dailyQuestSummaryController.dailyMaxRewardsController.gameObject.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("WinDayInRowProgress"));
        Assert.True(DailyQuestsManager.WaitForDaily());
    }

    [Fact]
    public void GameClosedDuringDailyRaceCountsAsLoss()
    {
        PlayerPrefs.SetInt("dailyStarted", 1);
        Boot();
        Assert.True(DailyQuestsManager.WaitForDaily());
        Assert.Equal(0, PlayerPrefs.GetInt("dailyStarted"));
    }

    [Fact]
    public void OfflineDrawSkipsRacesAgainstAnOpponent()
    {
        PlayerPrefs.SetInt("WinDayInRowProgress", 3);
        Boot();
        Application.internetReachability = NetworkReachability.NotReachable;
        for (int i = 0; i < 20; i++)
            Assert.Equal(0, DailyQuestsManager.GetNewDailyQuestMissionInfo().dailyQuestRaceInfo.idAi);
    }

    [Fact]
    public void DailyBonusIsOfferedOnceADayAndPaysTheDaysReward()
    {
        PlayerPrefs.SetString("lang", "en");
        Boot();
        var bonus = MenuController.instance.paneDaily.GetComponent<DailyBonusController>();
        Assert.True(bonus.gameObject.activeSelf);
        long soft = Soft;
        bonus.buttons[1].OnTouchUp();
        Assert.Equal(soft, Soft);
        bonus.buttons[0].OnTouchUp();
        Assert.Equal(soft + 500, Soft);
        Assert.False(bonus.gameObject.activeSelf);

        MenuController.instance.ShowDaily();
        Step(2);
        Assert.False(bonus.gameObject.activeSelf);
    }

    [Fact]
    public void DailyBonusStreakGrowsWeeklyAndRestartsAfterAMissedDay()
    {
        PlayerPrefs.SetString("lang", "en");
        PlayerPrefs.SetString("dailyLastDate", DateTime.Now.AddDays(-1).ToString());
        PlayerPrefs.SetInt("dailyRewardCount", 6);
        Boot();
        var bonus = MenuController.instance.paneDaily.GetComponent<DailyBonusController>();
        long hard = Hard, soft = Soft;
        bonus.buttons[6].OnTouchUp();
        Assert.Equal(hard + 15, Hard);
        Assert.Equal(1, PlayerPrefs.GetInt("dailyComboCount"));

        PlayerPrefs.SetString("dailyLastDate", DateTime.Now.AddDays(-1).ToString());
        PlayerPrefs.SetInt("dailyRewardCount", 7);
        MenuController.instance.ShowDaily();
        Step(2);
        bonus.buttons[0].OnTouchUp();
        Assert.Equal(soft + 750, Soft);

        PlayerPrefs.SetString("dailyLastDate", DateTime.Now.AddDays(-3).ToString());
        MenuController.instance.ShowDaily();
        Step(2);
        Assert.Equal("500", bonus.buttons[0].rewardText.text);
        bonus.buttons[1].OnTouchUp();
        Assert.Equal(soft + 750, Soft);
    }

    [Fact]
    public void RaceExperienceRaisesLevelAndItsRewardIsPaidInTheMenu()
    {
        PlayerPrefs.SetInt("ClaimedStarterGift", 1);
        PlayerPrefs.SetInt("PlayerLevel", 1);
        PlayerPrefs.SetInt("PlayerExpCurrentLevel", 90);
        Boot();
        var info = StartDailyRace();
        FinishDailyRace(info.dailyQuestRaceInfo, true);
        Assert.Equal(2, PlayerLevelManager.Instance.PlayerLevel);
        Assert.Equal(90 + InGameTSVManager.instance.ExpForWinDaily(info.raceId) - 100, PlayerLevelManager.Instance.PlayerExpCurrentLevel);
        Assert.True(PlayerLevelManager.Instance.ShouldShowLevelUpWindow);

        long soft = Soft;
        GameInterface.instance.dailyQuestSummaryController.SendMessage("BackToMenu");
        StepUntil(() => MenuController.instance != null && MenuController.instance.playerLevelWindow.isShown, 600);
        Assert.Equal(soft + InGameTSVManager.instance.SoftAmmountNormal(InGameTSVManager.instance.LevelUpNormalRewardId(1)), Soft);
        Assert.Equal("LV. 2", MenuController.instance.playerLevelUpBarItem.lvlLabel.text);
    }

    [Fact]
    public void ExperiencePastSeveralLevelsPaysEachLevelAndCarriesTheRest()
    {
        Boot();
        long soft = Soft, hard = Hard;
        PlayerLevelManager.Instance.AddExpForCashMode(0, 4710); // 471 = 100 + 200 + 171
        Assert.Equal(3, PlayerLevelManager.Instance.PlayerLevel);
        Assert.Equal(171, PlayerLevelManager.Instance.PlayerExpCurrentLevel);
        Assert.Equal(471, PlayerLevelManager.Instance.PlayerExpOverall);
        Assert.Equal(soft + 500 + 1000, Soft);
        Assert.Equal(hard, Hard);
    }

    [Fact]
    public void PremiumLevelRewardIsPaidOnlyAfterTheVideo()
    {
        Boot();
        PlayerLevelManager.Instance.AddExpForDailyQuest(0, true);
        PlayerLevelManager.Instance.AddExpForDailyQuest(0, true);
        var premium = PlayerLevelManager.Instance.rewardPremiumGlobal;
        Assert.NotNull(premium);
        long soft = Soft, hard = Hard;
        var window = MenuController.instance.playerLevelWindow;
        window.SendMessage("WatchVideo");
        Assert.Equal(soft, Soft);
        AdVedioCallBack.Instance.handleResult("1");
        Assert.Equal(soft + premium.softAmmount, Soft);
        Assert.Equal(hard + premium.hardAmmount, Hard);
        Assert.True(premium.carId == 0 || CarsData.carsInfo[premium.carId].available);
        Assert.Null(PlayerLevelManager.Instance.rewardPremiumGlobal);
    }

    [Fact]
    public void StartingLevelComesFromStagesAlreadyWon()
    {
        for (int i = 0; i < 5; i++) PlayerPrefs.SetInt("stage" + i, 2);
        Boot();
        Assert.Equal(2, PlayerLevelManager.Instance.PlayerLevel);
    }

    [Fact]
    public void FirstMenuVisitWalksThroughTheTutorialSteps()
    {
        Boot();
        var mc = MenuController.instance;
        var tutorial = mc.menuTutorialController;
        StepUntil(() => mc.popupLangTut.activeSelf, 300);
        Touch(mc.buttonBack, "Back");
        Touch(mc.paneDaily.GetComponent<DailyBonusController>().buttons[0]);
        Step(2);
        Assert.True(Global.menuTutorialRunning);
        Assert.True(Field<GameObject>(tutorial, "handPlayMenu").activeSelf);
        Assert.True(Field<GameObject>(tutorial, "handGarage").activeSelf);

        Touch(mc.paneMainMenu, "OpenGarage");
        StepUntil(() => mc.PaneCurrent == mc.paneGarage, 120);
        Step(2);
        Assert.False(Field<GameObject>(tutorial, "handPlayMenu").activeSelf);
        Touch(mc.garageController.buttonPlay, "OpenStageSelect");
        StepUntil(() => Field<GameObject>(tutorial, "handStageMode").activeSelf, 120);
        Assert.False(Global.isStoryMode);
        Assert.Equal(0, StageController.s_currentStageID);

        Touch(mc.paneStageMenu, "SelectStoryMode");
        Step(2);
        Assert.False(Field<GameObject>(tutorial, "handStageMode").activeSelf);
        Assert.True(Field<GameObject>(tutorial, "handPlay").activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("MenuTutorialProgress"));
    }

    [Fact]
    public void LaterSessionsSkipTheMenuTutorial()
    {
        PlayerPrefs.SetInt("sessionsCount", 3);
        PlayerPrefs.SetString("lang", "en");
        Boot();
        Step(3);
        Assert.False(Global.menuTutorialRunning);
        Assert.Equal(2, PlayerPrefs.GetInt("MenuTutorialProgress"));
        Assert.False(Field<GameObject>(MenuController.instance.menuTutorialController, "handPlayMenu").activeSelf);
    }

    // A touch on a GameButton (found by the method it names under parent) or on a Touchable.
    static void Touch(GameObject parent, string method)
    {
        var button = parent.GetComponentsInChildren<GameButton>(true).First(b => b.methodName == method);
        button.OnTouchDown(Vector3.zero);
        button.OnTouchUp();
        Step();
    }

    static void Touch(Touchable button)
    {
        button.OnTouchDown(Vector2.zero);
        button.OnTouchUp();
        Step();
    }
}
