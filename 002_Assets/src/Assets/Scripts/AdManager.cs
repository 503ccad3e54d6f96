/*
 * Decides when the two interstitial ads may show. The entry ad fits the window after the scene has
 * loaded but before the loader finishes; the in-game ad waits until the session's race count
 * reaches a threshold. Both also need ads allowed in Global, an ad bridge that is up, and a
 * session count at the thresholds from InGameTSVManager. The race counters live in SessionInfo,
 * and Init must run before the first in-game check so the threshold starts at the rotation start.
 */
using MIVEFEN.Ads;

public class AdManager : AdManagerBase<AdManager>
{
    private const string EntryAdType = "10";
    private const string IngameAdType = "12";

    // the races of this session and the race count the next in-game ad waits for, as the rater and the results read them
    public int gameCounter { get { return SessionInfo.GameCounter; } set { SessionInfo.GameCounter = value; } }
    public int gameCounterToShowAd { get { return SessionInfo.GameCounterForAd; } set { SessionInfo.GameCounterForAd = value; } }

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
        // Each shown ad pushes the threshold on: with 5 races played and a rotation of 3, the next
        // ad waits for race 8.
        gameCounterToShowAd = gameCounter + InGameTSVManager.instance.IngameRotationCounter;
        ShowInterstitial(IngameAdType);
        return true;
    }
}
