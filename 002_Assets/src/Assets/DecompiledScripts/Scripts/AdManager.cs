using MIVEFEN.Ads;

public class AdManager : AdManagerBase<AdManager>
{
    private const string EntryAdType = "10";
    private const string IngameAdType = "12";

    public int gameCounter;
    public int gameCounterToShowAd;

    public void Init()
    {
        gameCounterToShowAd = InGameTSVManager.instance.IngameRotationStart;
    }

    public bool CanShowEntry()
    {
        return sceneLoaded && !loaderFinished && Global.CanShowAds
            && SessionInfo.Session >= InGameTSVManager.instance.EntrySessionCounter;
    }

    public bool CanShowIngame()
    {
        return loaderFinished && Global.CanShowAds && Global.showInGameAd
            && SessionInfo.Session >= InGameTSVManager.instance.IngameSessionCounter
            && gameCounter >= gameCounterToShowAd;
    }

    public bool TryShowEntry()
    {
        if (!CanShowEntry() || !IsReady())
        {
            return false;
        }
        ShowInterstitial(EntryAdType);
        return true;
    }

    public bool TryShowIngame()
    {
        if (!CanShowIngame() || !IsReady())
        {
            return false;
        }
        gameCounterToShowAd = gameCounter + InGameTSVManager.instance.IngameRotationCounter;
        ShowInterstitial(IngameAdType);
        return true;
    }
}
