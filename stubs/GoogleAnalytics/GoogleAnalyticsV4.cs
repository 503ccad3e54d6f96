// Stand-in for the Google Analytics V4 plugin (SDK not available here): records each event in
// GoogleAnalyticsV4.events. Each scene holds one; if none was built, the first call makes it.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    static GoogleAnalyticsV4 _instance;
    public static readonly List<string> events = new List<string>();

    public static GoogleAnalyticsV4 instance
    {
        get { return _instance != null ? _instance : (_instance = new GameObject("GAv4").AddComponent<GoogleAnalyticsV4>()); }
    }

    void Awake() { _instance = this; }

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        events.Add(eventCategory + "/" + eventAction + "/" + eventLabel + "/" + value);
    }
}
