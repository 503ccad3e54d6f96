// Stand-in for Unity's UnityEngine.Application (engine not available here): paths, platform, language and
// reachability are settings the Host and tests set; OpenURL and Quit do nothing.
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
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static bool isEditor { get { return false; } }
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static string bundleIdentifier { get { return "com.syrivex.and.best_moto_race"; } }
        public static void OpenURL(string url) { }
        public static void Quit() { }
    }
}
