/*
 * Boots with a saved graphics setting and German chosen, then checks that the menu scene opens
 * with the settings applied, the sheets loaded, the daily data set up and one session counted.
 */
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
        // Graphics setting 2 is applied as quality level 4.
        Assert.Equal(4, QualitySettings.GetQualityLevel());
        Assert.Equal("ZURÜCK", Translations.Get("button_back"));
        Assert.True(CarsData.IsInitialized);
        Assert.True(KIllSwitch.dailyUpdate);
        Assert.Equal(14, DailyQuestsManager.GetMaxDeilyRewards().Length);
        Assert.NotEqual("", PlayerPrefs.GetString("rowStartDateInString", ""));
        Assert.Equal(1, Global.SessionsCount);
        Assert.Empty(Exceptions);
    }
}
