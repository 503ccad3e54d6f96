/*
 * Drives the ghost-race search, the race and score reporting through the menu and race scenes.
 * SocialStandIn holds the account, leaderboard scores, achievements and show counters that the
 * tests set and read. Each test signs in, or stays signed out, and adds scores before opening the
 * menu. The opponent found ends up in Multiplayer.online and the player in Multiplayer.local. The
 * constructor fixes English, a menu-tutorial progress of 2 and ascending order for the multiplayer
 * board, so smaller times rank higher.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

// Jobs 17 (multiplayer ghost race) and 18 (leaderboards and achievements) through the sign-in stand-in.
public class MultiplayerTests : GameTest
{
    const string Board = "leaderboard_multiplayer_1";

    public MultiplayerTests()
    {
        PlayerPrefs.SetString("lang", "en");
        PlayerPrefs.SetInt("MenuTutorialProgress", 2);
        SocialStandIn.Ascending.Add(Board);
    }

    // The stage map opened and stage 1's pin touched, as the player does; the opponent search starts.
    static MultiplayerStage OpenStageOne()
    {
        // Stage index 0 is the first stage on the map.
        PickStage(0);
        return MenuController.instance.paneStageMenu.GetComponent<MultiplayerStage>();
    }

    /// <summary>
    /// Packs a race into one long: milliseconds × 10^7 + power × 100 + car. For 45 s, power 120 and
    /// car 1 that is 450,000,000,000 + 12,000 + 1 = 450,000,012,001. Dividing by 10^7 gives back
    /// 45000 ms while power × 100 + car stays below 10^7.
    /// </summary>
    static long Packed(float seconds, int power, int car) { return (long)(seconds * 1000) * 10000000L + power * 100 + car; }

    [Fact]
    public void SignedInSearchFindsBotRacedAsGhostAndTheResultIsReported()
    {
        SocialStandIn.SignIn("Rider");
        var stage = OpenStageOne();
        StepUntil(() => stage.OnlinePlayer.activeSelf, 120);
        var bot = Multiplayer.online;
        Assert.True(bot.bot && bot.isMultiplayerReady());
        // The bot's power is either 100 or 105.
        Assert.Contains(bot.power.Value, new[] { 100, 105 });
        Assert.Equal(bot.getName(), stage.NameOnlinePlayer.text);
        Assert.False(stage.NoLogin.activeSelf);

        Touch(stage.GetComponentInChildren<ButtonMultiplayer>());
        WaitForRace();
        Assert.NotNull(StageDistanceMultiplayerLine.Instance);
        Step(60);
        // After 60 steps the ghost has made some progress.
        Assert.True(UI.statisticsMultiplayer.percentage > 0f);

        Game.raceTime = 40f; // a full stage's ride; a result under 25 s is not reported
        RideTo(5000f);
        StepUntil(() => UI.resultWindow.gameObject.activeSelf, 60);
        var score = SocialStandIn.Scores[Board].Single();
        Assert.Equal("Rider", score.userID);
        // Dividing both values by 10^7 compares only the milliseconds and leaves out the power and
        // car digits.
        Assert.Equal(Packed(Game.raceTime, Multiplayer.local.power.Value, 0) / 10000000L, score.value / 10000000L);
        StepUntil(() => Object.FindObjectOfType<MultiplayerStageSummary>() != null, 300);
        var versus = Object.FindObjectOfType<MultiplayerStageSummary>();
        // Both name pairs are sorted first, so the summary may show either rider first.
        Assert.Equal(new[] { Multiplayer.local.getName(), bot.getName() }.OrderBy(n => n), new[] { versus.name1.text, versus.name2.text }.OrderBy(n => n));
        Assert.Empty(Exceptions);
    }

    // The ghost advances once a fixed step, so it crosses the line at its race time.
    [Fact]
    public void TheGhostReachesTheFinishAtItsRaceTime()
    {
        SocialStandIn.SignIn("Rider");
        var stage = OpenStageOne();
        StepUntil(() => stage.OnlinePlayer.activeSelf, 120);
        Touch(stage.GetComponentInChildren<ButtonMultiplayer>());
        WaitForRace();
        // The ghost's race time is cut to whole seconds before the ±0.5 s window is applied.
        float start = Time.time, raceTime = (int)Multiplayer.online.raceTime;
        // Traffic is cleared on every step while the test waits up to 3000 steps for the ghost to
        // reach 100%.
        StepUntil(() => { ClearTraffic(); return UI.statisticsMultiplayer.percentage >= 1f; }, 3000);
        Assert.InRange(Time.time - start, raceTime - 0.5f, raceTime + 0.5f);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void WithTheDailyUpdateSwitchedOffAStoryGhostStillRaces()
    {
        // The switch file is written under SaveDir/server before the menu opens, with dailyUpdate
        // off and the other two flags on.
        Directory.CreateDirectory(Path.Combine(SaveDir, "server"));
        File.WriteAllText(Path.Combine(SaveDir, "server", "killswitch.json"), "{\"dailyUpdate\": false, \"freeBike\": true, \"multiplayer\": true}");
        SocialStandIn.SignIn("Rider");
        var stage = OpenStageOne();
        StepUntil(() => stage.OnlinePlayer.activeSelf, 120);
        Touch(stage.GetComponentInChildren<ButtonMultiplayer>());
        WaitForRace();
        Assert.False(KIllSwitch.dailyUpdate);
        Step(60);
        Assert.True(UI.statisticsMultiplayer.percentage > 0f);
        Assert.Empty(Exceptions);
    }

    // The communicator logs in through the sign-in service; a cancelled sign-in ends it with an error that stays.
    [Fact]
    public void TheCommunicatorEndsAsItsLoginEnds()
    {
        // state is a non-public instance field of ManagerBase, so it is read by reflection.
        var state = typeof(MIVEFEN.Shared.ManagerBase).GetField("state", BindingFlags.NonPublic | BindingFlags.Instance);
        var communicator = new GameObject("Communicator").AddComponent<MIVEFEN.Multiplayer.Communicator>();
        // With no account set, the first run ends finishedWithError within three steps. After
        // Account is set, a second run on the same object reaches finished.
        communicator.Run();
        Step(3);
        Assert.Equal(MIVEFEN.Shared.EManagerState.finishedWithError, state.GetValue(communicator));
        SocialStandIn.Account = "Rider";
        communicator.Run();
        Step(3);
        Assert.Equal(MIVEFEN.Shared.EManagerState.finished, state.GetValue(communicator));
    }

    [Fact]
    public void OpponentIsTheClosestPlayerRankedAboveYou()
    {
        SocialStandIn.SignIn("Rider");
        // In time order the board reads Ace 40, Bob 45, Rider 50, Cid 60. Rider is third, and Bob,
        // second, becomes the opponent, with his time, power and car unpacked from his value.
        SocialStandIn.AddScore(Board, "Ace", Packed(40f, 150, 2));
        SocialStandIn.AddScore(Board, "Bob", Packed(45f, 120, 1));
        SocialStandIn.AddScore(Board, "Rider", Packed(50f, 100, 0));
        SocialStandIn.AddScore(Board, "Cid", Packed(60f, 90, 0));
        var stage = OpenStageOne();
        StepUntil(() => stage.OnlinePlayer.activeSelf, 120);
        var online = Multiplayer.online;
        Assert.False(online.bot);
        Assert.Equal("Bob", online.getName());
        Assert.Equal(45f, online.raceTime.Value, 2);
        Assert.Equal(120, online.power.Value);
        Assert.Equal(1, online.carID.Value);
        Assert.Equal(3, Multiplayer.local.position);
        Assert.True(stage.ComparisonUp.activeSelf);
        // With Bob one place above, the comparison arrow points up and reads 1.
        Assert.Equal("1", stage.ComparisonText.text);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void SignedOutSearchOffersLoginAndSearchesAgainOnceSignedIn()
    {
        var stage = OpenStageOne();
        Assert.True(stage.NoLogin.activeSelf);
        Assert.False(stage.OnlinePlayer.activeSelf);
        Assert.Null(Multiplayer.online);

        // With no account the sign-in fails and the login panel stays up. Once Account is set, the
        // same button signs in and the search runs.
        Touch(stage.NoLogin.transform.Find("LoginButton")); // the service's sign-in opens; the player cancels it
        Assert.True(stage.NoLogin.activeSelf);
        SocialStandIn.Account = "Rider";
        Touch(stage.NoLogin.transform.Find("LoginButton"));
        Assert.True(Social.localUser.authenticated);
        StepUntil(() => stage.OnlinePlayer.activeSelf, 120);
        Assert.False(stage.NoLogin.activeSelf);
        Assert.True(Multiplayer.online.isMultiplayerReady());
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void OfflineSearchSaysSoAndFindsNoOpponent()
    {
        SocialStandIn.SignIn("Rider");
        // Reachability is set to none before the stage opens, so after 30 steps Offline shows and
        // no opponent is set.
        Application.internetReachability = NetworkReachability.NotReachable;
        var stage = OpenStageOne();
        Step(30);
        Assert.True(stage.Offline.activeSelf);
        Assert.False(stage.OnlinePlayer.activeSelf);
        Assert.Null(Multiplayer.online);
        Assert.Empty(Exceptions);
    }

    // An endless one-line race ended with a score: results save the record and report it when signed in.
    void OneLineRaceWithScore(float score)
    {
        StartRace(Global.PlayModeType.one_line);
        // The score is set and the result window opened directly, without riding the race.
        Game.score = score;
        UI.OpenResultWindow();
        Step(2);
    }

    [Fact]
    public void NewRecordIsReportedToTheLeaderboardWhenSignedIn()
    {
        SocialStandIn.SignIn("Rider");
        // The old record of 20000 is beaten by 30000, so the new value is saved and sent to
        // leaderboard_OneWay under Rider.
        PlayerPrefs.SetInt("scoreOneWay", 20000);
        OneLineRaceWithScore(30000f);
        Assert.Equal(30000, PlayerPrefs.GetInt("scoreOneWay"));
        Assert.Equal(30000, SocialStandIn.Scores["leaderboard_OneWay"].Single(s => s.userID == "Rider").value);
        Assert.Contains("achievement_Points25", SocialStandIn.Achievements.Keys);
        Assert.Contains("achievement_Points10", SocialStandIn.Achievements.Keys);
        Assert.DoesNotContain("achievement_Points55", SocialStandIn.Achievements.Keys);
        Assert.Empty(Exceptions);
    }

    // Signed out, the board offers to reconnect; its button signs in and the week's board shows, the player selected.
    [Fact]
    public void SignedOutTheBoardAsksToLogInAndThenShowsTheWeeksScores()
    {
        // The scores are added before the menu opens. Rider is second by score, and the second
        // field is the only one marked.
        foreach (var (player, score) in new[] { ("Ann", 900), ("Rider", 500), ("Bob", 300) })
            SocialStandIn.AddScore("leaderboard_OneWay", player, score);
        OpenMenu();
        var board = LeaderboardUI.instance;
        var reconnect = board.transform.Find("Reconnect").gameObject;
        Assert.True(reconnect.activeSelf);
        SocialStandIn.Account = "Rider";
        Tap(reconnect, "ReconnectToGPS");
        Step();
        Assert.True(GPSManager.instance.IsLoggedIn());
        Assert.False(reconnect.activeSelf);
        Assert.True(board.transform.Find("Container").gameObject.activeSelf);
        // Each field shows its entry as "name - score", and its position counts from 1.
        string Text(int field, string part) => board.Field(field).transform.Find(part).GetComponent<TextMesh>().text;
        Assert.Equal(new[] { "Ann - 900", "Rider - 500", "Bob - 300" }, new[] { Text(0, "name_txt"), Text(1, "name_txt"), Text(2, "name_txt") });
        Assert.Equal("3", Text(2, "position_txt"));
        var marks = Enumerable.Range(0, GPSManager.instance.fieldsCount).Select(i => board.Field(i).transform.Find("selection").gameObject.activeSelf);
        Assert.Equal(Enumerable.Range(0, GPSManager.instance.fieldsCount).Select(i => i == 1), marks);
        var tabs = Enumerable.Range(0, 3).Select(i => board.transform.Find("Tab" + i).gameObject.activeSelf);
        // On this board only the first tab is active.
        Assert.Equal(new[] { true, false, false }, tabs);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void SignedOutRecordStaysLocal()
    {
        OneLineRaceWithScore(30000f);
        Assert.Equal(30000, PlayerPrefs.GetInt("scoreOneWay"));
        // Signed out, nothing is sent: there is no OneWay board and no achievement.
        Assert.False(SocialStandIn.Scores.ContainsKey("leaderboard_OneWay"));
        Assert.Empty(SocialStandIn.Achievements);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void ProfileShowsTheSignedInPlayerAndSavedRecords()
    {
        SocialStandIn.SignIn("Rider");
        SocialStandIn.AddScore("leaderboard_OneWay", "Rider", 30000);
        PlayerPrefs.SetInt("scoreOneWay", 30000);
        // The expected speed text uses the same format call, so its decimal separator matches the
        // current culture.
        PlayerPrefs.SetFloat("maxSpeed", 187.5f);
        OpenMenu();
        var board = LeaderboardUI.instance;
        Tap(board.gameObject, "OpenOneWayLeaderboard");
        Step();
        // Touching the first field opens that player's profile.
        Touch(board.Field(0));
        var profile = board.GetComponentInChildren<PlayerProfile>();
        Step(2);
        var texts = profile.GetComponentsInChildren<TextMesh>(true).ToDictionary(t => t.name, t => t.text);
        Assert.Equal("Rider", texts["_Nickname"]);
        Assert.Equal("30000", texts["_OneWayScore"]);
        Assert.Equal(187.5f.ToString("0.0 km/h"), texts["_HighestSpeed"]);
        PressBack();
        Assert.False(profile.gameObject.activeSelf);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void ChosenAvatarIsSavedAndMarked()
    {
        var mc = OpenMenu();
        var popup = mc.avatarPopup;
        Tap(mc.paneMainMenu, "Avatar");
        Assert.True(popup.gameObject.activeSelf);
        Step(2);
        Assert.True(popup.avatarButtons[0].selection.activeSelf);
        // Choosing avatar 2 saves it straight away and moves the mark from 0 to 2. SaveChoosen
        // then closes the popup, and the id is loaded again after a restart.
        Tap(popup.avatarButtons[2].gameObject, "Choose");
        Assert.Equal(2, PlayerPrefs.GetInt("playerAvatarID"));
        Assert.True(popup.avatarButtons[2].selection.activeSelf);
        Assert.False(popup.avatarButtons[0].selection.activeSelf);
        Assert.Same(popup.avatarSprites[2], popup.avatarButtons[2].avatar.sprite);
        Tap(popup.gameObject, "SaveChoosen");
        Assert.False(popup.gameObject.activeSelf);
        CloseGame();
        Boot();
        Assert.Equal(2, Global.PlayerAvatarID);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void LeaderboardTabsAndTheMenusLeaderboardAndAchievementButtonsReachTheService()
    {
        SocialStandIn.SignIn("Rider");
        SocialStandIn.AddScore("leaderboard_TwoWay", "Ace", 50000);
        // Both show counters start at zero, so one tap on each should read as 1.
        SocialStandIn.AchievementsShown = SocialStandIn.LeaderboardsShown = 0;
        var mc = OpenMenu();
        // The current-week flag is off until a board tab is opened.
        Assert.False(GPSManager.instance.IsCurrentWeekActive);
        Tap(LeaderboardUI.instance.gameObject, "OpenTwoWayLeaderboard");
        Assert.True(GPSManager.instance.IsCurrentWeekActive);
        Step();
        Assert.Equal(new[] { false, true, false }, Enumerable.Range(0, 3).Select(i => LeaderboardUI.instance.transform.Find("Tab" + i).gameObject.activeSelf));
        // a swipe to the left over the board shows the next board
        var swipe = LeaderboardUI.instance.GetComponentInChildren<SwipeTabSwitch>();
        // A press at x 600 and a release at x 300, a move of 300 pixels to the left, switch from
        // the two-way board to the time board.
        Input.mousePosition = new Vector3(600f, 300f, 0f);
        EngineMessage(swipe, "OnMouseDown");
        Input.mousePosition = new Vector3(300f, 300f, 0f);
        EngineMessage(swipe, "OnMouseUp");
        Assert.Equal(GPSManager.LeaderboardType.Time, GPSManager.instance.currentLeaderboard);
        Tap(LeaderboardUI.instance.gameObject, "OpenTimeChallangeLeaderboard");
        Assert.True(GPSManager.instance.IsCurrentWeekActive);
        // The main menu's leaderboards button and the achievements button each raise their
        // SocialStandIn show counter once.
        Tap(mc.paneMainMenu, "LeaderBoards");
        Assert.Equal(1, SocialStandIn.LeaderboardsShown);
        Tap(mc.AchievementsBtn, "Achievments");
        Assert.Equal(1, SocialStandIn.AchievementsShown);
        Assert.Empty(Exceptions);
    }
}
