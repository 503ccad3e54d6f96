// Stand-in for Unity's Screen, SystemInfo and QualitySettings (engine not available here): plain values the Host
// or a test can set (a 1280x720 Android phone with gyroscope and accelerometer); what the game sets is kept.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
        public static int sleepTimeout = -2;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class SystemInfo
    {
        public static bool supportsAccelerometer = true;
        public static bool supportsGyroscope = true;
        public static bool supportsShadows = true;
    }

    public static class QualitySettings
    {
        static int level;

        public static int GetQualityLevel() { return level; }
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) { level = index; }
    }
}
