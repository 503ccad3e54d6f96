/*
 * Keeps the daily race state in static fields mirrored to PlayerPrefs. This state is the number of
 * races won today, the consecutive-day streak, the start date of the streak, a cooldown end time
 * after a loss, and a flag for a race in progress. Init must run first, because it loads the
 * streak, builds the reward arrays and applies any pending loss. After that,
 * GetNewDailyQuestMissionInfo starts a race, and WinDaily or LoseDaily ends it. WaitForDaily and
 * GetDateTimeToWait report when racing is allowed again.
 */
using System;
using UnityEngine;

public class DailyQuestsManager : MonoBehaviour {

    /// <summary>
    /// True only between GetNewDailyQuestMissionInfo and the next WinDaily or LoseDaily. It is
    /// saved immediately so a race that was left unfinished can be detected on the next launch.
    /// </summary>
    private static bool dailyStarted {
        get { return PlayerPrefs.GetInt("dailyStarted", 0) == 1; }
        set {
            PlayerPrefs.SetInt("dailyStarted", value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    private static int winDayInRow;
    private static int winDailyAmount;

    private static string dailyProgress = "dailyProgress";
    private static string WinDayInRowProgress = "WinDayInRowProgress";

    private static DailyReward[] _dailyRewards;
    private static DailyMaxReward[] _allDailyMaxRewards;

    private static DailyQuestMissionInfo currentDailyQuestMissionInfo;

    public static void Init() {
        // Runs before the streak is loaded so that an expired row is reset in PlayerPrefs first.
        // At this point the static winDayInRow is still its earlier value, which is zero on first
        // start.
        GetDayInRow();
        winDayInRow = GetWinDayInRow();
        winDailyAmount = DailyQuestsManager.GetWinDailyAmount();

        var dateTimeCoolDownInString = PlayerPrefs.GetString("dateTimeCoolDownInString", string.Empty);
        // An expired cooldown is cleared here; one that is still running is kept for WaitForDaily.
        if (dateTimeCoolDownInString != string.Empty) {
            var dead = DateTime.Parse(dateTimeCoolDownInString);
            if (DateTime.Now.Ticks > dead.Ticks) {
                PlayerPrefs.SetString("dateTimeCoolDownInString", string.Empty);
            }
        }

        var rewards = DailyMaxRewardData.GetMaxRewardAmount();
        _allDailyMaxRewards = new DailyMaxReward[rewards];
        for (var i = 0; i < rewards; i++) {
            _allDailyMaxRewards[i] = new DailyMaxReward(i);
        }

        // Today's reward set depends on the position in the streak, and its length is the number
        // of daily races available today.
        var rewardIndexes = (DailyQuestsData.GetRewardDailyId(winDayInRow));
        _dailyRewards = new DailyReward[rewardIndexes.Length];
        for(var i = 0; i < rewardIndexes.Length; ++i) {
            _dailyRewards[i] = new DailyReward(rewardIndexes[i]);
        }
        // A race was started but neither won nor lost, for example because the app was closed. It
        // is counted as a loss, which starts the cooldown.
        if (dailyStarted) {
            LoseDaily();
        }
    }

    public new static string ToString() {
        return " winDayInRow=" + winDayInRow;
    }

    /// <summary>
    /// Returns the stored streak if the row is still open. Otherwise it resets the streak to zero
    /// and restarts the row at today's date. An empty start date also starts a new row.
    /// </summary>
    public static int GetDayInRow() {
        var rowStartDateInString = PlayerPrefs.GetString("rowStartDateInString", string.Empty);
        if (rowStartDateInString == string.Empty) {
            PlayerPrefs.SetString("rowStartDateInString",DateTime.Now.Date.ToString());
            return 0;
        }
        var rowStartDateInDate = DateTime.Parse(rowStartDateInString);
        var now = DateTime.Now;
        // The cast truncates whole days. For example, 2 days and 20 hours give 2.
        int daysInRow = (int) now.Subtract(rowStartDateInDate).TotalDays;

        // With a row length of 7, the streak survives while fewer than 7 days have passed and
        // fewer than 7 days were won.
        if (daysInRow < DailyQuestsData.GetDaysInRow() && winDayInRow < DailyQuestsData.GetDaysInRow()) {
            return winDayInRow;
        }
        SetWinDayInRow(0);

        PlayerPrefs.SetString("rowStartDateInString",DateTime.Now.Date.ToString());
        return 0;
    }

    public static int GetDailyRacersInDay() {
        return _dailyRewards.Length;
    }

    public static int GetDailyRacersWinInDay() {
        return winDailyAmount;
    }

    public static DailyReward[] GetDailyRewards() {
        return _dailyRewards;
    }

    public static DailyMaxReward[] GetMaxDeilyRewards() {
        return _allDailyMaxRewards;
    }

    /// <summary>
    /// The streak value must be below the number of max rewards, or this index is out of range.
    /// </summary>
    public static DailyMaxReward GetDailyMaxReward() {
        return _allDailyMaxRewards[winDayInRow];
    }

    /// <summary>
    /// True when every race of today is already won, or when a loss cooldown has not ended yet. An
    /// expired cooldown is cleared as a side effect.
    /// </summary>
    public static bool WaitForDaily() {
        if (winDailyAmount >= _dailyRewards.Length) { return true; }

        var dateTimeCoolDownInString = PlayerPrefs.GetString("dateTimeCoolDownInString", string.Empty);
        if (dateTimeCoolDownInString != string.Empty) {
            var dead = DateTime.Parse(dateTimeCoolDownInString);
            if (dead.Ticks > DateTime.Now.Ticks) { return true; }
            PlayerPrefs.SetString("dateTimeCoolDownInString", string.Empty);
            return false;
        }
        return false;
    }
    /// <summary>
    /// Same cooldown check as WaitForDaily, but it ignores whether today's races are all won.
    /// </summary>
    public static bool WaitForDailyWithAd()
    {
        var dateTimeCoolDownInString = PlayerPrefs.GetString("dateTimeCoolDownInString", string.Empty);
        if (dateTimeCoolDownInString != string.Empty)
        {
            var dead = DateTime.Parse(dateTimeCoolDownInString);
            if (dead.Ticks > DateTime.Now.Ticks) { return true; }
            PlayerPrefs.SetString("dateTimeCoolDownInString", string.Empty);
            return false;
        }
        return false;
    }

    /// <summary>
    /// Does nothing once today's races are all won. It relies on a row start date already stored by
    /// GetDayInRow.
    /// </summary>
    public static void WinDaily() {
        if (winDailyAmount < _dailyRewards.Length) {
            dailyStarted = false;
            ++winDailyAmount;
            SetWinDailyAmount(winDailyAmount);
            // The last race of the day advances the streak.
            if (winDailyAmount >= _dailyRewards.Length) {
                ++winDayInRow;
                var rowStartDateInString = PlayerPrefs.GetString("rowStartDateInString", string.Empty);
                var rowStartDateInDate = DateTime.Parse(rowStartDateInString);
                var now = DateTime.Now;
                int daysInRow = (int) now.Subtract(rowStartDateInDate).TotalDays;
                // Ends the row when it cannot continue. For example, with a row length of 7 and a
                // row that started 6 days ago, 6+1 >= 7 resets the streak to zero.
                if (daysInRow+1 >= DailyQuestsData.GetDaysInRow() || winDayInRow >= DailyQuestsData.GetDaysInRow()) {
                    SetWinDayInRow(0);
                    return;
                }
                SetWinDayInRow(winDayInRow);
            }
        }
    }
    public static void LoseDaily() {
        dailyStarted = false;
        // The cooldown length in minutes depends on the current streak. It is stored as a local
        // time string and parsed back by the wait checks.
        PlayerPrefs.SetString("dateTimeCoolDownInString", DateTime.Now.AddMinutes(DailyQuestsData.GetDailyCooldown(winDayInRow)).ToString());
    }

    public static void SkipTimeByRewardedVideo() {
        PlayerPrefs.SetString("dateTimeCoolDownInString", string.Empty);
    }

    /// <summary>
    /// Gives the time when the next race is allowed; the current time means "now".
    /// </summary>
    public static DateTime GetDateTimeToWait() {
        // All races are done for today, so the wait lasts until next midnight. At 15:00 this gives
        // 00:00 of the following day.
        if (winDailyAmount >= _dailyRewards.Length) {
            var dead = DateTime.Today;
            var today = new DateTime(dead.Year, DateTime.Today.Month, DateTime.Today.Day, 0,0,0);
            return today.Add(new TimeSpan(24, 0, 0));
        }

        var dateTimeCoolDownInString = PlayerPrefs.GetString("dateTimeCoolDownInString", string.Empty);
        if (dateTimeCoolDownInString != string.Empty) {
            var dead = DateTime.Parse(dateTimeCoolDownInString);
            if (dead.Ticks > DateTime.Now.Ticks) { return dead; }
            PlayerPrefs.SetString("dateTimeCoolDownInString", string.Empty);
            return DateTime.Now;
        }
        return DateTime.Now;
    }

    private static int GetWinDailyAmount() {
        // The key includes today's date, so the count starts again at zero every calendar day.
        return PlayerPrefs.GetInt(dailyProgress + DateTime.Now.Date.ToString(), 0);
    }

    public static void SetWinDailyAmount(int progress) {
        PlayerPrefs.SetInt(dailyProgress + DateTime.Now.Date.ToString(), progress);
    }

    private static int GetWinDayInRow() {
        return PlayerPrefs.GetInt(WinDayInRowProgress, 0);
    }

    private static void SetWinDayInRow(int progress) {
        winDayInRow = progress;
        PlayerPrefs.SetInt(WinDayInRowProgress, progress);
    }

    #region Info especially for race
    /// <summary>
    /// Sets the in-progress flag before building the race. GetDayInRow may also reset an expired
    /// streak here.
    /// </summary>
    public static DailyQuestMissionInfo GetNewDailyQuestMissionInfo() {
        dailyStarted = true;
        currentDailyQuestMissionInfo = new DailyQuestMissionInfo(GetDayInRow());
        return currentDailyQuestMissionInfo;
    }
    /// <summary>
    /// Builds the race from the given race and car ids and leaves the in-progress flag untouched.
    /// </summary>
    public static DailyQuestMissionInfo GetNewDailyQuestMissionInfoTests(int _raceId, string _carId) {
        currentDailyQuestMissionInfo = new DailyQuestMissionInfo(_raceId, _carId);
        return currentDailyQuestMissionInfo;
    }

    public static DailyQuestMissionInfo GetDailyQuestMissionInfo() {
        return currentDailyQuestMissionInfo;
    }

    /// <summary>
    /// Needs a current mission info from one of the GetNew methods. Each positive condition adds
    /// one mission with that value as its target.
    /// </summary>
    public static MissionBase[] GetMissionBases() {
        var missionBases = new System.Collections.Generic.List<MissionBase>();
        if (currentDailyQuestMissionInfo.dailyQuestRaceInfo.oneWheel > 0) {
            var mission = new MissionBase {
                missionType = MissionType.ONE_WHEEL,
                conditional = currentDailyQuestMissionInfo.dailyQuestRaceInfo.oneWheel
            };
            missionBases.Add(mission);
        }
        if (currentDailyQuestMissionInfo.dailyQuestRaceInfo.wrongWay > 0) {
            var mission = new MissionBase {
                missionType = MissionType.WRONG_WAY,
                conditional = currentDailyQuestMissionInfo.dailyQuestRaceInfo.wrongWay
            };
            missionBases.Add(mission);
        }
        if (currentDailyQuestMissionInfo.dailyQuestRaceInfo.overtake > 0) {
            var mission = new MissionBase {
                missionType = MissionType.OVERTAKE,
                conditional = currentDailyQuestMissionInfo.dailyQuestRaceInfo.overtake
            };
            missionBases.Add(mission);
        }
        // An AI opponent mission always has a target of 1, whatever idAi holds.
        if (currentDailyQuestMissionInfo.dailyQuestRaceInfo.idAi > 0) {
            var mission = new MissionBase {
                missionType = MissionType.AI,
                conditional = 1
            };
            missionBases.Add(mission);
        }
        return missionBases.ToArray();
    }

    #endregion
}
