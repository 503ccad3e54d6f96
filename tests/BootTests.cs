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

public class BootTests : GameTest
{
    [Fact]
    public void FirstSceneAppliesSettingsLoadsSheetsAndOpensMainMenu()
    {
        PlayerPrefs.SetInt("graphics", 2);
        PlayerPrefs.SetString("lang", "de");
        Boot();
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Assert.Equal(4, QualitySettings.GetQualityLevel());
        Assert.Equal("ZURÜCK", Translations.Get("button_back"));
        Assert.True(CarsData.IsInitialized);
        Assert.True(KIllSwitch.dailyUpdate);
        Assert.Equal(14, DailyQuestsManager.GetMaxDeilyRewards().Length);
        Assert.NotEqual("", PlayerPrefs.GetString("rowStartDateInString", ""));
        Assert.Equal(1, Global.SessionsCount);
        Assert.Empty(Exceptions);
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
        Assert.Empty(Exceptions);
    }
}
