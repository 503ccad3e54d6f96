/*
 * Checks when the rate window may show and how the player's answer is stored. StartSession boots
 * with a given race counter and sets the flag that permits the window. Each test seeds the stored
 * session count before booting and calls CloseGame between boots, so every boot is the next
 * session. The conditions come from the shipped settings unless a config downloaded from an
 * overridden URL replaces them.
 */
using MIVEFEN.Rater.Controller;
using UnityEngine;
using Xunit;

// Job 21: the rate window shows after a race when its conditions hold (apprater_cond_gamesession 3,
// apprater_cond_game_counter 5, trigger race_finished) and remembers the answer.
public class RaterTests : GameTest
{
    /// <summary>
    /// The window object belonging to the running RaterManager, read fresh at each access because
    /// each boot creates a new one.
    /// </summary>
    static GameObject Window { get { return RaterManager.instance.raterWindow; } }

    // A session as the player has it when a race ends: the race counter and the results screen's permission.
    void StartSession(int races = 5)
    {
        Boot();
        SessionInfo.GameCounter = races;
        Global.canShowRater = true;
    }

    [Fact]
    public void TheWindowShowsFromTheThirdSessionAndARatingIsRemembered()
    {
        // Stored as 1, the first boot falls below the third-session threshold. The boot after
        // CloseGame is the third session.
        PlayerPrefs.SetInt("sessionsCount", 1);
        StartSession();
        Assert.False(RaterManager.instance.TryShowing());
        CloseGame();
        StartSession();
        Assert.False(Window.activeSelf);
        // TryShowing both reports success and opens the window.
        Assert.True(RaterManager.instance.TryShowing());
        Assert.True(Window.activeSelf);
        Tap(Window, "RateHigh");
        Assert.False(Window.activeSelf);
        // Rating high hides the window and stores 1 under "Rater". The next session must then
        // never show the window again.
        Assert.Equal(1, PlayerPrefs.GetInt("Rater"));

        CloseGame();
        StartSession();
        Assert.False(RaterManager.instance.TryShowing());
        Assert.False(Window.activeSelf);

        Assert.Empty(Exceptions);
    }

    [Fact]
    public void TheWindowWaitsForEnoughRacesAndTheTriggerShowsOncePerSessionAndStopsAfterThreeLaters()
    {
        // A stored count of 2 makes every boot in the loop the third session or later, so only the
        // race counter and the trigger decide.
        PlayerPrefs.SetInt("sessionsCount", 2);
        for (int later = 1; later <= 3; later++)
        {
            StartSession(4);
            // A counter of 4 is one short of the required 5.
            Assert.False(RaterManager.instance.CanShow());
            SessionInfo.GameCounter = 5;
            // The configured trigger is race_finished, so asking with menu_opened must fail even
            // with the counter met.
            Assert.False(StandardRater.Instance.CanShow("menu_opened"));
            Assert.True(RaterManager.instance.TryShowing());
            Tap(Window, "RateLater");
            // After "later" the window may not show again for the rest of that session.
            Assert.False(RaterManager.instance.CanShow());
            CloseGame();
        }
        StartSession();
        // After three "later" answers the window is withdrawn for good, and "Rater" stays 0.
        Assert.False(RaterManager.instance.CanShow());
        Assert.Equal(0, PlayerPrefs.GetInt("Rater"));

        Assert.Empty(Exceptions);
    }

    // Four races restarted from the pause window and a fifth lost: leaving its results for the garage brings the window.
    [Fact]
    public void TheFifthRaceOfTheThirdSessionBringsTheWindowOnLeavingTheResults()
    {
        // As the third session, only five races are needed.
        PlayerPrefs.SetInt("sessionsCount", 2);
        StartRace(Global.PlayModeType.one_line);
        for (int race = 1; race < 5; race++)
        {
            Tap(UI.gameObject, "PauseButton");
            Tap(UI.pauseWindow, "RestartButton");
            // Waits for the old race's controller to be gone before waiting for the new race, so
            // each restart counts once.
            StepUntil(() => GameController.instance == null);
            WaitForRace();
        }
        // The first race plus four restarts make five.
        Assert.Equal(5, SessionInfo.GameCounter);
        CrashOnLastLife();
        Tap(UI.reviveWindow.gameObject, "SkipRevive");
        var result = UI.resultWindow.GetComponentInChildren<ResultWindow>(true);
        StepUntil(() => result.gameObject.activeInHierarchy, 10);
        // The window stays hidden while the results show. It opens only when the results are left
        // for the garage.
        Assert.False(Window.activeSelf);
        Tap(result.gameObject, "Garage");
        Assert.True(Window.activeSelf);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void ADownloadedConfigReplacesTheShippedConditionsAndAnIncompleteOneIsIgnored()
    {
        var config = System.IO.Path.Combine(SaveDir, "apprater_config.json");
        // Every condition is set to 1 or 0, so a single race in any session meets them.
        const string keys = "\"apprater_config_id\": \"served\", \"apprater_cond_gamesession\": \"1\", \"apprater_cond_game_counter\": \"1\", "
            + "\"apprater_cond_minimum_game_balance\": \"0\", \"apprater_cond_minimum_win_in_row\": \"0\", \"apprater_trigger\": \"race_finished\", "
            + "\"apprater_enabled\": \"true\", \"apprater_config_url\": \"none\"";
        System.IO.File.WriteAllText(config, "{" + keys + ", \"apprater_link\": \"market://details\"}");
        // Points the config download at the local file instead of the shipped URL.
        AppRaterController.SetConfigUrlOverride("file://" + config);
        StartSession(1);
        Assert.True(AppRaterController.ConfigReceived);
        Assert.True(RaterManager.instance.CanShow());

        CloseGame();
        // The same keys without apprater_link make the config incomplete. It is then rejected, and
        // the shipped conditions, which need five races, fail against a counter of 1.
        System.IO.File.WriteAllText(config, "{" + keys + "}");
        AppRaterController.SetConfigUrlOverride("file://" + config);
        StartSession(1);
        Assert.False(AppRaterController.debugConfigValid);
        Assert.False(RaterManager.instance.CanShow());

        Assert.Empty(Exceptions);
    }

    [Fact]
    public void AConfigThatFailsToDownloadIsReportedAsNotReceived()
    {
        // A file URL to a missing file makes the download fail. The failure must surface as a
        // flag, not an exception.
        AppRaterController.SetConfigUrlOverride("file://" + System.IO.Path.Combine(SaveDir, "missing.json"));
        StartSession();
        Assert.False(AppRaterController.ConfigReceived);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void ConditionsCompareTheGameValueWithTheTarget()
    {
        // Each tuple holds an operator and its expected result when the game value is below, equal
        // to and above the target of 5. For example, LessThan holds only at 4.
        var expected = new[]
        {
            (ConditionOperator.Equal, false, true, false), (ConditionOperator.NotEqual, true, false, true),
            (ConditionOperator.LessThan, true, false, false), (ConditionOperator.LEqualThan, true, true, false),
            (ConditionOperator.GreaterThan, false, false, true), (ConditionOperator.GEqualThan, false, true, true)
        };
        foreach (var (op, below, equal, above) in expected)
        {
            int game = 0;
            // The lambdas read the local game each time, so assigning it below changes what
            // IsSatisfied compares.
            var condition = new Condition<int>(() => 5, () => game, op);
            game = 4; Assert.Equal(below, condition.IsSatisfied());
            game = 5; Assert.Equal(equal, condition.IsSatisfied());
            game = 6; Assert.Equal(above, condition.IsSatisfied());
        }
    }
}
