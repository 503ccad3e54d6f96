/*
 * Reads free-bike rows from the "freeBike" table, which is loaded once through TSVManager into
 * static fields; each getter loads the table on demand, then parses one column of the given row as
 * an int.
 */
using MIVEFEN.GoogleDriveAccess;
using MIVEFEN.GoogleDriveAccess.Internal;

public class FreeBikeData
{
    private static bool Init;
    private static TSVData data;

    static FreeBikeData()
    {
    }

    public FreeBikeData()
    {
    }

    /// <summary>
    /// Public, unlike in DailyQuestsData, so callers can preload the table; repeat calls do nothing
    /// once Init is true.
    /// </summary>
    public static void Initialize()
    {
        if (!Init)
        {
            FreeBikeData.data = TSVManager.Instance.LoadTSV("freeBike");
            FreeBikeData.Init = true;
        }
    }

    public static int GetFreeBikesAmount()
    {
        if (!FreeBikeData.Init)
        {
            FreeBikeData.Initialize();
        }
        return FreeBikeData.data.Count;
    }

    public static int GetFreeBikeId(int row)
    {
        if (!FreeBikeData.Init)
        {
            FreeBikeData.Initialize();
        }
        return int.Parse(FreeBikeData.data[row]["car_id"]);
    }

    public static int GetStageId(int row)
    {
        if (!FreeBikeData.Init)
        {
            FreeBikeData.Initialize();
        }
        return int.Parse(FreeBikeData.data[row]["stage_motor_id"]);
    }
}
