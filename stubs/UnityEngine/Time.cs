// Stand-in for Unity's UnityEngine.Time (engine not available here): frame time advanced by PlayerLoop.Step,
// not by the wall clock.
namespace UnityEngine
{
    public static class Time
    {
        internal static bool s_InFixedStep;
        static float s_DeltaTime, s_LevelLoadTime;

        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float deltaTime { get { return s_InFixedStep ? fixedDeltaTime : s_DeltaTime; } }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// Inside a fixed step this still gives the frame's time, whereas Unity's Time.time returns
        /// Time.fixedTime during FixedUpdate.
        /// </summary>
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeSinceLevelLoad { get { return time - s_LevelLoadTime; } }
        public static int frameCount { get; private set; }

        internal static void BeginFrame(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            s_DeltaTime = dt * timeScale;
            time += s_DeltaTime;
            realtimeSinceStartup += dt;
        }
        internal static void LevelLoaded() { s_LevelLoadTime = time; }
        internal static void Reset()
        {
            frameCount = 0; time = realtimeSinceStartup = unscaledDeltaTime = s_DeltaTime = s_LevelLoadTime = 0f;
            timeScale = 1f; fixedDeltaTime = 0.02f;
        }
    }
}
