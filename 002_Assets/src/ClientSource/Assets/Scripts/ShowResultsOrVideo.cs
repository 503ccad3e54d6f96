/*
 * Chooses which end-of-race window to show: the bonus window for daily races, the stage summary in
 * story mode, and the plain result window otherwise. Two static counters are kept in session
 * storage for ad pacing.
 */
using MIVEFEN.Ads;
using UnityEngine;

public class ShowResultsOrVideo : MonoBehaviour
{
    [SerializeField]
    ResultWindow _ResultWindow;
    [SerializeField]
    ResultBonusWindow _ResultBonusWindow;
    [SerializeField]
    StageSummary _StageSummary;

    /// <summary>
    /// Reads and writes go straight through to SessionInfo, so the count lives there and not in
    /// this component.
    /// </summary>
    public static int s_GameplayCounter
    {
        get
        {
            return SessionInfo.GameCounter;
        }
        set
        {
            SessionInfo.GameCounter = value;
        }
    }

    public static int s_ShowAdGameplayCount
    {
        get
        {
            return SessionInfo.GameCounterForAd;
        }
        set
        {
            SessionInfo.GameCounterForAd = value;
        }
    }

    public void Show()
    {
        bool showVideoAd = CheckRacesCountAndShowVideo();
        if (showVideoAd == false)
            ShowResults();
    }

    bool CheckRacesCountAndShowVideo()
    {
        return false;
    }

    private void WatchedVideo()
    {
        s_ShowAdGameplayCount = s_GameplayCounter + InGameTSVManager.instance.IngameRotationCounter;
        ShowResults();
    }

    void ShowResults()
    {
        // The daily-race check comes first, so a daily race shows the bonus window even when story
        // mode is also set.
        if (Global.playModeType == Global.PlayModeType.daily_race)
        {
            _ResultBonusWindow.Show();
        }
        else if (Global.isStoryMode)
        {
            _StageSummary.Show();
        }
        else
        {
            _ResultWindow.Show();
        }
    }
}
