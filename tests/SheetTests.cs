/*
 * Checks the game's parameter sheets. Boot copies every sheet InGameTSVManager names into SaveDir,
 * and its getters read values from the rows. TSVManager downloads sheets from a driveUrl pointed
 * at SaveDir through file URLs. A downloaded sheet replaces the loaded one, and a failed download
 * keeps it. Other tests cover parsing under a comma-decimal culture and the kill-switch config
 * download.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using MIVEFEN.GoogleDriveAccess;
using MIVEFEN.GoogleDriveAccess.Internal;
using UnityEngine;
using Xunit;

// Job 2: game parameters from the sheets, shipped in Resources or downloaded from a URL that points at this machine.
public class SheetTests : GameTest
{
    /// <summary>
    /// Creates a subfolder of SaveDir and returns its path. CreateDirectory does nothing if the
    /// folder already exists.
    /// </summary>
    string Folder(string name)
    {
        var dir = Path.Combine(SaveDir, name);
        Directory.CreateDirectory(dir);
        return dir;
    }

    [Fact]
    public void EverySheetLoadsFromResourcesAndTheGettersAnswerFromItsRows()
    {
        Boot();
        var tsv = InGameTSVManager.instance;
        // Collects the values of the private fields whose names end in FileName. Distinct merges
        // fields that share a file, leaving 35 sheets.
        var sheets = typeof(InGameTSVManager).GetFields(BindingFlags.NonPublic | BindingFlags.Instance)
            .Where(f => f.Name.EndsWith("FileName")).Select(f => (string)f.GetValue(tsv)).Distinct().ToArray();
        Assert.Equal(35, sheets.Length);
        Assert.All(sheets, s => Assert.True(File.Exists(Path.Combine(SaveDir, s)), s + " not loaded"));
        Assert.Equal(45000, tsv.GetCarPrice(3));
        Assert.Equal(1000, tsv.GetSpeedUpgradePrice(0, 1));
        Assert.True(CarsData.carsInfo[0].available);
        Assert.False(CarsData.carsInfo[1].available);
        Assert.Equal(300, tsv.HardAmount(1));
        Assert.Equal(15000, tsv.MapPrice(2));
        Assert.Equal(2, tsv.GetStars(0, 8f));
        Assert.Equal(1250, tsv.GetReward(1, 3));
        Assert.Equal(750, tsv.DailyRewardSoft(2));
        Assert.Equal(200, tsv.LevelUpExpNeeded(2));
        Assert.Equal(1000, tsv.SoftAmountNormal(1));
        Assert.Equal(1600, DailyQuestRaceData.GetFinishDistance(1));
        Assert.Equal(3000, DailyMaxRewardData.GetMaxSoftReward(1));
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void ADownloadedSheetReplacesTheShippedOneAndAFailedDownloadKeepsIt()
    {
        var manager = TSVManager.Instance;
        Assert.Equal("1600", manager.LoadTSV("dailyQuestRace")[1]["finish_distance"]);
        var shipped = File.ReadAllText(manager.GetTSVPath("dailyQuestRace", false));
        // Matching the tabs on both sides replaces only the whole cell 1600. The file is placed
        // where the download under driveUrl finds it.
        File.WriteAllText(Path.Combine(Folder("daily-quests"), "0.tsv"), shipped.Replace("\t1600\t", "\t2222\t"));
        string failure = null;
        bool done = false;
        // The trailing slash lets the sheet's relative path be appended directly.
        AuthorizedRequest.driveUrl = "file://" + SaveDir + "/";
        manager.DownloadTSV("dailyQuestRace", () => done = true, e => failure = e);
        StepUntil(() => done || failure != null, 30);
        Assert.Null(failure);
        Assert.Equal("2222", manager.LoadTSV("dailyQuestRace")[1]["finish_distance"]);

        // This folder does not exist, so the download fails. The sheet keeps the value downloaded
        // before, 2222.
        AuthorizedRequest.driveUrl = "file://" + SaveDir + "/missing/";
        manager.DownloadTSV("dailyQuestRace", () => done = true, e => failure = e);
        // done is still true from the first download, so only the failure callback can end this
        // wait.
        StepUntil(() => failure != null, 30);
        Assert.Equal(FileUpdateStatus.Error, manager.Files["dailyQuestRace"].status);
        Assert.Equal("2222", manager.LoadTSV("dailyQuestRace")[1]["finish_distance"]);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void ADownloadedSheetEndingInANewlineWithItsLastCellLeftOffLoadsWhole()
    {
        var manager = TSVManager.Instance;
        int races = manager.LoadTSV("dailyQuestRace").Count;
        var shipped = File.ReadAllText(manager.GetTSVPath("dailyQuestRace", false));
        // The text is cut at the last tab and ended with a newline, dropping the last cell.
        // car_spawn_modif, the last column, must read "" while the row count stays the same.
        File.WriteAllText(Path.Combine(Folder("daily-quests"), "0.tsv"), shipped.Substring(0, shipped.LastIndexOf('\t')) + "\n");
        bool done = false;
        AuthorizedRequest.driveUrl = "file://" + SaveDir + "/";
        manager.DownloadTSV("dailyQuestRace", () => done = true, e => { });
        StepUntil(() => done, 30);
        var sheet = manager.LoadTSV("dailyQuestRace");
        Assert.Equal(races, sheet.Count);
        Assert.Equal("2000", sheet[races - 1]["finish_distance"]);
        Assert.Equal("", sheet[races - 1]["car_spawn_modif"]);
    }

    [Fact]
    public void DailyRaceDecimalsReadAlikeWhereTheRegionWritesThemWithAComma()
    {
        var culture = CultureInfo.CurrentCulture;
        // de-DE writes decimals with a comma. The finally block restores the culture for later
        // tests.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            Assert.Equal(0.16f, DailyQuestRaceData.GetZ1(0));
            Assert.Equal(new[] { 500f, 1000f }, DailyQuestRaceData.GetTimepointDistance(0));
        }
        finally { CultureInfo.CurrentCulture = culture; }
    }

    [Fact]
    public void KillSwitchTakesTheDownloadedConfigAndKeepsItWhenTheNextDownloadFails()
    {
        var config = Path.Combine(Folder("server"), "killswitch.json");
        File.WriteAllText(config, "{\"dailyUpdate\": false, \"freeBike\": false, \"multiplayer\": false, \"starterGift\": 2}");
        // The kill switch reads its config from this file URL during Boot.
        KIllSwitch.configUrl = "file://" + config;
        Boot();
        Assert.False(KIllSwitch.dailyUpdate);
        Assert.Equal(2, KIllSwitch.starterGift);
        // After a successful download, KIllSwitchFirstSesion reads false.
        Assert.False(Global.KIllSwitchFirstSesion);

        CloseGame();
        // The second boot's download fails, yet the values from the earlier download stay in
        // force.
        KIllSwitch.configUrl = "file://" + config + ".missing";
        Boot();
        Assert.True(Global.KIllSwitchFirstSesion);
        Assert.False(KIllSwitch.multiplayer);
        Assert.Equal(2, KIllSwitch.starterGift);
        Assert.Empty(Exceptions);
    }
}
