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
        Assert.True(CarsData.IsInitialized);
        Assert.True(DailyQuestsManager.GetDailyQuestMissionInfo() != null);
    }
}
