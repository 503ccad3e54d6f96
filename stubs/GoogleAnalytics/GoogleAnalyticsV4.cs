// Stand-in for the Google Analytics V4 plugin (SDK not available here): events go nowhere. No scene here holds
// the plugin's object, so instance is a plain one.
public class GoogleAnalyticsV4
{
    public static readonly GoogleAnalyticsV4 instance = new GoogleAnalyticsV4();

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value) { }
}
