/*
 * Reads daily-quest settings from the "dailyQuests" table, which is loaded once through TSVManager
 * on first use and kept in static fields. Every getter checks Init, triggers the load if needed,
 * then reads one named column of the row at idDaily. Each value is returned as an int, a string
 * list or an int list split on semicolons.
 */
using MIVEFEN.GoogleDriveAccess;
using MIVEFEN.GoogleDriveAccess.Internal;

public class DailyQuestsData
{
    private static bool Init;
    private static TSVData data;

    static DailyQuestsData()
    {
    }

    public DailyQuestsData()
    {
    }

    /// <summary>
    /// Init is set only after LoadTSV returns, so a load that throws leaves Init false and the next
    /// getter call tries again.
    /// </summary>
    private static void Initialize()
    {
        if (!Init)
        {
            DailyQuestsData.data = TSVManager.Instance.LoadTSV("dailyQuests");
            DailyQuestsData.Init = true;
        }
    }

    public static int GetDaysInRow()
    {
        if (!DailyQuestsData.Init)
        {
            DailyQuestsData.Initialize();
        }
        return DailyQuestsData.data.Count;
    }

    public static int GetRowDays(int idDaily)
    {
        if (!DailyQuestsData.Init)
        {
            DailyQuestsData.Initialize();
        }
        return int.Parse(DailyQuestsData.data[idDaily]["row_days"]);
    }

    public static string[] GetCarId(int idDaily)
    {
        if (!DailyQuestsData.Init)
        {
            DailyQuestsData.Initialize();
        }
        // Ids stay as strings here, unlike in GetRaceId. Empty entries are dropped, so an empty
        // cell gives an empty array.
        return DailyQuestsData.data[idDaily]["car_id"].Split(new char[]
        {
            ';'
        }, System.StringSplitOptions.RemoveEmptyEntries);
    }

    public static int[] GetRaceId(int idDaily)
    {
        if (!DailyQuestsData.Init)
        {
            DailyQuestsData.Initialize();
        }
        // For example "3;;5;" splits to ["3","5"] and becomes {3, 5}. Any non-numeric part makes
        // int.Parse throw FormatException.
        string[] parts = DailyQuestsData.data[idDaily]["race_id"].Split(new char[]
        {
            ';'
        }, System.StringSplitOptions.RemoveEmptyEntries);
        int[] values = new int[parts.Length];
        for (int i = 0; i < parts.Length; i++)
        {
            values[i] = int.Parse(parts[i]);
        }
        return values;
    }

    public static int[] GetRewardDailyId(int idDaily)
    {
        if (!DailyQuestsData.Init)
        {
            DailyQuestsData.Initialize();
        }
        // Same parsing as GetRaceId, applied to the reward_daily_id column.
        string[] parts = DailyQuestsData.data[idDaily]["reward_daily_id"].Split(new char[]
        {
            ';'
        }, System.StringSplitOptions.RemoveEmptyEntries);
        int[] values = new int[parts.Length];
        for (int i = 0; i < parts.Length; i++)
        {
            values[i] = int.Parse(parts[i]);
        }
        return values;
    }

    public static int GetDailyCooldown(int idDaily)
    {
        if (!DailyQuestsData.Init)
        {
            DailyQuestsData.Initialize();
        }
        return int.Parse(DailyQuestsData.data[idDaily]["daily_cooldown"]);
    }
}
