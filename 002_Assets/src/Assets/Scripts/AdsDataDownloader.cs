/// <summary>
/// Reads InGameTSVManager: whether ad data is ready, and whether the entry-ad session threshold is
/// at most one.
/// </summary>
public static class AdsDataDownloader
{
    public static bool dataLoaded
    {
        get { return InGameTSVManager.instance.IsAdManagementReady; }
    }

    public static bool entryFirst
    {
        get { return InGameTSVManager.instance.EntrySessionCounter <= 1; }
    }
}
