// Stand-in for Unity's UnityEngine.Application (engine not available here): paths, platform, language and
// reachability are settings the Host and tests set; OpenURL and Quit are recorded.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void OnLog(string condition, string stackTrace, LogType type) { logMessageReceived?.Invoke(condition, stackTrace, type); }

        public static string dataPath { get; set; } = Path.Combine(Directory.GetCurrentDirectory(), "Assets");
        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "UnityPersistentData");
        public static string streamingAssetsPath { get { return dataPath + "/StreamingAssets"; } }
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static string version { get; set; } = "1.0";
        public static string identifier { get; set; } = "com.syrivex.and.best_moto_race";
        public static string bundleIdentifier { get { return identifier; } }
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }

        // Not Unity API: what the game asked of the device, for the Host and tests to read.
        public static string lastOpenedURL { get; private set; }
        public static bool quitRequested { get; private set; }
        public static void OpenURL(string url) { lastOpenedURL = url; }
        public static void Quit() { quitRequested = true; }
    }
}
