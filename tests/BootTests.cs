using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using MIVEFEN.GoogleDriveAccess.Internal;
using MIVEFEN.Rater.Controller;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// A start as a fresh process makes it, beyond GameTest: Unity runs a static constructor once per process, but
// GameTest.ClearStatics nulls what LocalizationManager's had set (settings, langResource), and value statics
// (Global.KIllSwitchFirstSesion, the rater's shown-this-session flag, the URLs a test points elsewhere) outlive a
// test: they are set here as a new process has them. Exceptions the player loop logs are kept with their scene.
public abstract class FreshStartTest : GameTest, IDisposable
{
    static readonly string ConfigUrl = KIllSwitch.configUrl, DriveUrl = AuthorizedRequest.driveUrl;
    protected readonly List<string> Exceptions = new List<string>();

    protected FreshStartTest()
    {
        NewProcess();
        Application.logMessageReceived += Collect;
    }

    static void NewProcess()
    {
        LocalizationManager.Init();
        Global.KIllSwitchFirstSesion = true;
        RestoreUrls();
        typeof(AppRaterController).GetField("ShownInSession", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        AndroidJavaObject.calls.Clear();
    }

    static void RestoreUrls()
    {
        KIllSwitch.configUrl = ConfigUrl;
        AuthorizedRequest.driveUrl = DriveUrl;
        AppRaterController.SetConfigUrlOverride(string.Empty);
    }

    // As GameTest.Boot, but patient in real time: a first session downloads the kill-switch config through the
    // network stand-in, which answers on its own clock (slower on a busy machine), not in frames.
    protected new static void Boot()
    {
        SceneManager.LoadScene(Scenes.First);
        var clock = Stopwatch.StartNew();
        while (MenuController.instance == null && clock.ElapsedMilliseconds < 10000)
        {
            Step();
            Thread.Sleep(1);
        }
        Assert.True(MenuController.instance != null, "the main menu did not open");
        Step(5);
    }

    void Collect(string message, string stackTrace, LogType type)
    {
        if (type == LogType.Exception) Exceptions.Add(SceneManager.GetActiveScene().name + ": " + message + "\n" + stackTrace);
    }

    // The player closes the game (objects and statics go, saved progress and files stay); Boot starts it again.
    protected static void CloseGame()
    {
        typeof(GameTest).GetMethod("ClearStatics", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
        PlayerLoop.Reset();
        NewProcess();
    }

    // A touch on a scene's GameButton: down, up, and the frame its Invoke runs in.
    protected static void Touch(Transform button)
    {
        var touched = button.GetComponent<GameButton>();
        touched.OnTouchDown(Vector3.zero);
        touched.OnTouchUp();
        Step(2);
    }

    protected static bool Called(string method, params object[] args)
    {
        return AndroidJavaObject.calls.Any(c => c.methodName == method && args.All(a => c.args.Contains(a)));
    }

    public new void Dispose()
    {
        Application.logMessageReceived -= Collect;
        RestoreUrls();
        base.Dispose();
    }
}

public class BootTests : FreshStartTest
{
    [Fact]
    public void FirstSceneAppliesSettingsLoadsSheetsAndOpensMainMenu()
    {
        PlayerPrefs.SetInt("graphics", 2);
        PlayerPrefs.SetString("lang", "de");
        CarsData.IsInitialized = false;
        KIllSwitch.dailyUpdate = false;
        Boot();
        Assert.DoesNotContain(Exceptions, e => e.StartsWith(Scenes.First + ":"));
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Assert.Equal(4, QualitySettings.GetQualityLevel());
        Assert.Equal("ZURÜCK", Translations.Get("button_back"));
        Assert.True(CarsData.IsInitialized);
        Assert.True(KIllSwitch.dailyUpdate);
        Assert.Equal(5, DailyQuestsManager.GetMaxDeilyRewards().Length);
        Assert.NotEqual("", PlayerPrefs.GetString("rowStartDateInString", ""));
        Assert.Equal(1, Global.SessionsCount);
    }

    [Fact]
    public void SavedSettingsMapToQualityAndUnknownLanguagesFallBackToEnglish()
    {
        PlayerPrefs.SetInt("graphics", 1);
        PlayerPrefs.SetString("lang", "fr");
        Boot();
        Assert.Equal(2, QualitySettings.GetQualityLevel());
        Assert.Equal("en", LocalizationManager.currentLangId);
        Assert.Equal("BACK", Translations.Get("button_back"));
        PlayerPrefs.SetInt("graphics", 0);
        CloseGame();
        Boot();
        Assert.Equal(0, QualitySettings.GetQualityLevel());
        Assert.Equal(2, Global.SessionsCount);
    }
}
