/*
 * Drives the game through daily races, the daily bonus, player levels and the first menu tutorial,
 * and checks the progress and currency each one leaves. Many tests seed PlayerPrefs before Boot so
 * that the game starts in a chosen state. They then act through touches, ad callbacks and frame
 * steps, and compare Soft and Hard with balances captured just before the action. FinishDailyRace
 * is the shared way to end a daily race with or without its missions met. Field reads the
 * tutorial's private hand objects by reflection.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// Jobs 12 (daily quests), 13 (daily bonus), 14 (player level) and 16's menu tutorial.
public class ProgressTests : GameTest
{
    /// <summary>
    /// Looks the field up on the runtime type with public and non-public instance flags. A wrong
    /// name makes GetField return null, and the GetValue call then throws.
    /// </summary>
    static T Field<T>(object target, string name)
    {
        return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);
    }

    // The bike meets the quest's missions and crosses the finish line.
    static void FinishDailyRace(DailyQuestRaceInfo race, bool missionsDone)
    {
        // Copying the race's overtake, one-wheel and wrong-way targets into the game's counters
        // meets the missions without driving them. When false, the counters keep their values, and
        // the tests treat the finish as a loss.
        if (missionsDone)
        {
            Bike.overTaked = race.overtake;
            OneWheelDrivingButton.s_DistanceTravelled = race.oneWheel;
            Game.wrongWayDistance = race.wrongWay;
        }
        // Riding ten past the finish distance makes sure the line is crossed before waiting for
        // gameOver and the summary.
        RideTo(race.finishDistance + 10);
        StepUntil(() => Game.gameOver, 30);
        Step(2); // the summary's first frames
    }

    [Fact]
    public void WonDailyRaceAdvancesQuestAndPaysItsReward()
    {
        Boot();
        // Both balances are captured before the race so that the reward can be checked as an exact
        // difference.
        long soft = Soft, hard = Hard;
        var info = StartDailyRace();
        Assert.Equal(Global.PlayModeType.daily_race, Global.playModeType);
        Assert.Equal(0, DailyQuestsManager.GetDailyRacersWinInDay());
        FinishDailyRace(info.dailyQuestRaceInfo, true);

        Assert.True(UI.dailyQuestSummaryController.gameObject.activeSelf);
        // After a single win, the day's win count is one and overall experience equals exactly the
        // win experience for this race id. WaitForDaily being false shows that a win starts no
        // cooldown.
        Assert.Equal(1, DailyQuestsManager.GetDailyRacersWinInDay());
        Assert.Equal(soft + info.dailyReward.soft, Soft);
        Assert.Equal(hard + info.dailyReward.hard, Hard);
        Assert.Equal(InGameTSVManager.instance.ExpForWinDaily(info.raceId), PlayerLevelManager.Instance.PlayerExpOverall);
        Assert.False(DailyQuestsManager.WaitForDaily());
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void LostDailyRaceStartsCooldownThatARewardedVideoSkips()
    {
        Boot();
        long soft = Soft;
        var info = StartDailyRace();
        // With missions unmet, the race pays nothing, adds no win and starts the cooldown.
        FinishDailyRace(info.dailyQuestRaceInfo, false);
        Assert.Equal(0, DailyQuestsManager.GetDailyRacersWinInDay());
        Assert.Equal(soft, Soft);
        Assert.True(DailyQuestsManager.WaitForDaily());

        // Back in the menu, the quest shows the video button in place of play. Handing the ad
        // callback the result "1" lifts the cooldown and brings play back.
        Touch(UI.dailyQuestSummaryController.transform.Find("BackToMenu"));
        StepUntil(() => MenuController.instance != null, 600);
        Step(3);
        var quest = UnityEngine.Object.FindObjectOfType<DailyQuest>();
        Assert.False(quest.play.activeSelf);
        Assert.True(quest.watchVideoButton.activeSelf);
        Touch(quest.watchVideoButton.transform);
        AdVedioCallBack.Instance.handleResult("1");
        Assert.False(DailyQuestsManager.WaitForDaily());
        Assert.True(quest.play.activeSelf);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void LastWinOfTheDayPaysStreakRewardAndClosesTheDay()
    {
        // Seeding today's dailyProgress at 2 makes this the day's last win. The finish must then
        // add the day's max reward on top of the race reward, show its panel, set
        // WinDayInRowProgress to 1 and close the day with a cooldown.
        PlayerPrefs.SetInt("dailyProgress" + DateTime.Now.Date, 2);
        Boot();
        long soft = Soft, hard = Hard;
        // Read before the race because the finish pays it together with the race reward.
        var maxReward = DailyQuestsManager.GetDailyMaxReward();
        var info = StartDailyRace();
        FinishDailyRace(info.dailyQuestRaceInfo, true);

        Assert.Equal(soft + info.dailyReward.soft + maxReward.soft, Soft);
        Assert.Equal(hard + info.dailyReward.hard + maxReward.hard, Hard);
        Assert.True(UI.dailyQuestSummaryController.dailyMaxRewardsController.gameObject.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("WinDayInRowProgress"));
        Assert.True(DailyQuestsManager.WaitForDaily());
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void GameClosedDuringDailyRaceCountsAsLoss()
    {
        // A dailyStarted flag still set at boot marks a race left unfinished. Boot is expected to
        // clear it and start the cooldown, as for a loss.
        PlayerPrefs.SetInt("dailyStarted", 1);
        Boot();
        Assert.True(DailyQuestsManager.WaitForDaily());
        Assert.Equal(0, PlayerPrefs.GetInt("dailyStarted"));
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void OfflineDrawSkipsRacesAgainstAnOpponent()
    {
        // A streak of 3 is seeded before boot, and the network is made unreachable only after
        // boot. Twenty draws must each have idAi 0, so a random pick cannot pass by luck.
        PlayerPrefs.SetInt("WinDayInRowProgress", 3);
        Boot();
        Application.internetReachability = NetworkReachability.NotReachable;
        for (int i = 0; i < 20; i++)
            Assert.Equal(0, DailyQuestsManager.GetNewDailyQuestMissionInfo().dailyQuestRaceInfo.idAi);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void DailyBonusIsOfferedOnceADayAndPaysTheDaysReward()
    {
        PlayerPrefs.SetString("lang", "en");
        Boot();
        var bonus = MenuController.instance.paneDaily.GetComponent<DailyBonusController>();
        Assert.True(bonus.gameObject.activeSelf);
        long soft = Soft;
        // On a first claim, touching day two pays nothing, and day one pays 500 and closes the
        // panel. Showing the panel again the same day keeps it hidden.
        bonus.buttons[1].OnTouchUp();
        Assert.Equal(soft, Soft);
        bonus.buttons[0].OnTouchUp();
        Assert.Equal(soft + 500, Soft);
        Assert.False(bonus.gameObject.activeSelf);

        MenuController.instance.ShowDaily();
        Step(2);
        Assert.False(bonus.gameObject.activeSelf);
        Assert.Empty(Exceptions);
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
        // With dailyRewardCount 6 and yesterday as the last claim, the seventh button (index 6) is
        // today's. It pays 15 hard and raises dailyComboCount to 1.
        bonus.buttons[6].OnTouchUp();
        Assert.Equal(hard + 15, Hard);
        Assert.Equal(1, PlayerPrefs.GetInt("dailyComboCount"));

        // A count of 7 after a finished week wraps back to the first button, which now pays 750
        // rather than the first week's 500.
        PlayerPrefs.SetString("dailyLastDate", DateTime.Now.AddDays(-1).ToString());
        PlayerPrefs.SetInt("dailyRewardCount", 7);
        MenuController.instance.ShowDaily();
        Step(2);
        bonus.buttons[0].OnTouchUp();
        Assert.Equal(soft + 750, Soft);

        // Three days since the last claim restarts the streak: the first button shows 500 again,
        // and touching button two leaves Soft at the earlier total.
        PlayerPrefs.SetString("dailyLastDate", DateTime.Now.AddDays(-3).ToString());
        MenuController.instance.ShowDaily();
        Step(2);
        Assert.Equal("500", bonus.buttons[0].rewardText.text);
        bonus.buttons[1].OnTouchUp();
        Assert.Equal(soft + 750, Soft);
        Assert.Empty(Exceptions);
    }

    // A sheet whose fourth day gives bike 2: after a full week the day still gives that bike, not one the week's extra scales to.
    [Fact]
    public void DailyBonusBikeDayGivesTheSheetsBikeAfterAFullWeek()
    {
        PlayerPrefs.SetString("lang", "en");
        PlayerPrefs.SetString("dailyLastDate", DateTime.Now.AddDays(-1).ToString());
        // Ten claims put the next one on button index 3, since 10 mod 7 is 3, matching how counts
        // 6 and 7 mapped to indices 6 and 0 above.
        PlayerPrefs.SetInt("dailyRewardCount", 10);
        PlayerPrefs.SetInt("dailyComboCount", 1);
        Boot();
        // The shipped sheet is copied under the name the URL pattern loads, with the fourth day's
        // row rewritten to end in 2. The test then steps until DailyRewardCarID(4) reads 2, so the
        // load has finished before the panel is shown.
        var shipped = File.ReadAllText(Path.Combine(SaveDir, "daily_rewards.tsv"));
        File.WriteAllText(Path.Combine(SaveDir, "206131688.tsv"), shipped.Replace("4\t0\t5\t0", "4\t0\t0\t2"));
        InGameTSVManager.instance.GenerateDailyRewards("file://" + SaveDir + "/{0}.tsv");
        StepUntil(() => InGameTSVManager.instance.DailyRewardCarID(4) == 2, 30);
        MenuController.instance.ShowDaily();
        Step(2);
        var bonus = MenuController.instance.paneDaily.GetComponent<DailyBonusController>();
        // The label must name bike 2, and the claim must unlock bike 2 while bike 3 stays locked.
        Assert.Equal(CarsData.instance.cars[2].displayName, bonus.buttons[3].rewardText.text);
        bonus.buttons[3].OnTouchUp();
        Assert.True(Saved(2).available);
        Assert.False(Saved(3).available);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void RaceExperienceRaisesLevelAndItsRewardIsPaidInTheMenu()
    {
        PlayerPrefs.SetInt("ClaimedStarterGift", 1);
        // Level 1 with 90 experience is 10 short of 100. A daily win pushes it over, leaving 90
        // plus the win experience minus 100 at level 2.
        PlayerPrefs.SetInt("PlayerLevel", 1);
        PlayerPrefs.SetInt("PlayerExpCurrentLevel", 90);
        Boot();
        var info = StartDailyRace();
        FinishDailyRace(info.dailyQuestRaceInfo, true);
        Assert.Equal(2, PlayerLevelManager.Instance.PlayerLevel);
        Assert.Equal(90 + InGameTSVManager.instance.ExpForWinDaily(info.raceId) - 100, PlayerLevelManager.Instance.PlayerExpCurrentLevel);
        Assert.True(PlayerLevelManager.Instance.ShouldShowLevelUpWindow);

        long soft = Soft;
        // The level-up reward is paid on returning to the menu, not at the finish. Soft is
        // captured here and must rise by the level 1 normal reward once the level window shows.
        Touch(UI.dailyQuestSummaryController.transform.Find("BackToMenu"));
        StepUntil(() => MenuController.instance != null && MenuController.instance.playerLevelWindow.isShown, 600);
        Assert.Equal(soft + InGameTSVManager.instance.SoftAmountNormal(InGameTSVManager.instance.LevelUpNormalRewardId(1)), Soft);
        Assert.Equal("LV. 2", MenuController.instance.playerLevelUpBarItem.lvlLabel.text);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void ExperiencePastSeveralLevelsPaysEachLevelAndCarriesTheRest()
    {
        Boot();
        long soft = Soft, hard = Hard;
        // The test expects 471 overall experience from these arguments. 100 takes level 1 to 2,
        // 200 takes level 2 to 3, and 171 carries over. The two level-ups pay 500 and 1000 soft
        // and no hard.
        PlayerLevelManager.Instance.AddExpForCashMode(0, 4710); // 471 = 100 + 200 + 171
        Assert.Equal(3, PlayerLevelManager.Instance.PlayerLevel);
        Assert.Equal(171, PlayerLevelManager.Instance.PlayerExpCurrentLevel);
        Assert.Equal(471, PlayerLevelManager.Instance.PlayerExpOverall);
        Assert.Equal(soft + 500 + 1000, Soft);
        Assert.Equal(hard, Hard);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void PremiumLevelRewardIsPaidOnlyAfterTheVideo()
    {
        Boot();
        // Two daily quest wins are expected to leave a premium reward pending. Touching the video
        // button alone pays nothing. Only the ad result pays its soft and hard, unlocks its bike
        // unless carId is 0, and clears the pending reward.
        PlayerLevelManager.Instance.AddExpForDailyQuest(0, true);
        PlayerLevelManager.Instance.AddExpForDailyQuest(0, true);
        var premium = PlayerLevelManager.Instance.rewardPremiumGlobal;
        Assert.NotNull(premium);
        long soft = Soft, hard = Hard;
        var window = MenuController.instance.playerLevelWindow;
        Touch(window.watchVideoButton.transform);
        Assert.Equal(soft, Soft);
        AdVedioCallBack.Instance.handleResult("1");
        Assert.Equal(soft + premium.softAmmount, Soft);
        Assert.Equal(hard + premium.hardAmmount, Hard);
        Assert.True(premium.carId == 0 || CarsData.carsInfo[premium.carId].available);
        Assert.Null(PlayerLevelManager.Instance.rewardPremiumGlobal);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void StartingLevelComesFromStagesAlreadyWon()
    {
        // Stages 0 to 4 are each saved with value 2 before boot, and the starting level is
        // expected to be derived from them as level 2.
        for (int i = 0; i < 5; i++) PlayerPrefs.SetInt("stage" + i, 2);
        Boot();
        Assert.Equal(2, PlayerLevelManager.Instance.PlayerLevel);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void FirstMenuVisitWalksThroughTheTutorialSteps()
    {
        Boot();
        var mc = MenuController.instance;
        var tutorial = mc.menuTutorialController;
        // The language popup comes first, and Back on it leaves "en" saved. Claiming day one then
        // starts the tutorial with hands on the play menu and the garage.
        StepUntil(() => mc.popupLangTut.activeSelf, 300);
        Tap(mc.buttonBack, "Back");
        Assert.Equal("en", PlayerPrefs.GetString("lang"));
        Touch(mc.paneDaily.GetComponent<DailyBonusController>().buttons[0]);
        Step(2);
        Assert.True(Global.menuTutorialRunning);
        Assert.True(Field<GameObject>(tutorial, "handPlayMenu").activeSelf);
        Assert.True(Field<GameObject>(tutorial, "handGarage").activeSelf);

        // Opening the garage clears the play menu hand. Stage select opens on stage 0 outside
        // story mode, and choosing story mode moves the hand to Play and saves progress 1.
        OpenGarage(mc);
        Assert.False(Field<GameObject>(tutorial, "handPlayMenu").activeSelf);
        Tap(mc.garageController.buttonPlay, "OpenStageSelect");
        StepUntil(() => Field<GameObject>(tutorial, "handStageMode").activeSelf, 120);
        Assert.False(Global.isStoryMode);
        Assert.Equal(0, StageController.s_currentStageID);

        Tap(mc.paneStageMenu, "SelectStoryMode");
        Step(2);
        Assert.False(Field<GameObject>(tutorial, "handStageMode").activeSelf);
        Assert.True(Field<GameObject>(tutorial, "handPlay").activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("MenuTutorialProgress"));
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void LaterSessionsSkipTheMenuTutorial()
    {
        // After three earlier sessions with a language set, boot is expected to mark the tutorial
        // as done (progress 2) without running it or showing its hands.
        PlayerPrefs.SetInt("sessionsCount", 3);
        PlayerPrefs.SetString("lang", "en");
        Boot();
        Step(3);
        Assert.False(Global.menuTutorialRunning);
        Assert.Equal(2, PlayerPrefs.GetInt("MenuTutorialProgress"));
        Assert.False(Field<GameObject>(MenuController.instance.menuTutorialController, "handPlayMenu").activeSelf);
        Assert.Empty(Exceptions);
    }
}
