/// <summary>
/// Feeds the rater its session and game counts and hooks its show check, window display and
/// analytics into the scene's RaterManager and Google Analytics.
/// </summary>
public static class SessionInfo
{
	public static int GameCounter;
	public static int GameCounterForAd;
	
	public static int Session
	{
		get { return Global.SessionsCount; }
	}
}

public class StandardRater : MIVEFEN.Rater.Standard.StandardRaterBase<StandardRater>
{
	public override void Init ()
	{
		Init(() => SessionInfo.Session, () => SessionInfo.GameCounter, () => CanShowRaterWindow(), () => ShowRaterWindow());
		SetAnalyticsAction(ReportToAnalytics);
	}

	private bool CanShowRaterWindow()
	{
		// The window reference uses Unity's object truth test, so an unassigned or destroyed
		// window counts as unavailable.
		return RaterManager.instance != null && RaterManager.instance.raterWindow;
	}

	private void ShowRaterWindow()
	{
		RaterManager.instance.raterWindow.SetActive(true);
	}
	
	private void ReportToAnalytics(string category, string action)
	{
		GoogleAnalyticsV4.instance.LogEvent(category, action, "none", 0);
	}
}
