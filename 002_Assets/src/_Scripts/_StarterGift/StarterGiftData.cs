/*
 * Reads the starter gift's figures from the starterGift text resource, which is parsed once and
 * cached. It takes the row whose with_ad column matches the requested variant and parses the
 * wanted column as an integer; int.Parse throws on a non-number.
 */
using MIVEFEN.GoogleDriveAccess;
using UnityEngine;

public class StarterGiftData
{
    private static TSVData data;

    private static TSVData.Row GetRow(bool withAd)
    {
        if (StarterGiftData.data == null)
        {
            StarterGiftData.data = TSVData.GetDataFromTSVText(Resources.Load<TextAsset>("starterGift").text);
        }
        string withAdValue = withAd ? "1" : "0";
        return StarterGiftData.data.FindRow(row => row["with_ad"] == withAdValue);
    }

    public static int GetHardStart(bool withAd)
    {
        return int.Parse(GetRow(withAd)["hard_start"]);
    }

    public static int GetSoftStart(bool withAd)
    {
        return int.Parse(GetRow(withAd)["soft_start"]);
    }

    public static int GetCarId(bool withAd)
    {
        return int.Parse(GetRow(withAd)["car_id"]);
    }
}
