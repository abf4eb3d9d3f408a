// Stand-in for UnityEngine.Time: the clock advanced by the frame loop (EngineLoop.Frame) by a fixed step.
namespace UnityEngine
{
    public static class Time
    {
        internal static float s_time, s_unscaledTime, s_deltaTime, s_unscaledDeltaTime, s_fixedTime;
        internal static float s_realtime, s_levelLoadTime, s_smoothDeltaTime;
        internal static int s_frameCount;
        internal static bool s_inFixedStep;
        static float s_timeScale = 1f;

        public static float time { get { return s_inFixedStep ? s_fixedTime : s_time; } }
        public static float unscaledTime { get { return s_unscaledTime; } }
        public static float deltaTime { get { return s_inFixedStep ? fixedDeltaTime : s_deltaTime; } }
        public static float unscaledDeltaTime { get { return s_unscaledDeltaTime; } }
        public static float smoothDeltaTime { get { return s_smoothDeltaTime; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float maximumDeltaTime { get; set; } = 1f / 3f;
        public static float realtimeSinceStartup { get { return s_realtime; } }
        public static float timeSinceLevelLoad { get { return s_time - s_levelLoadTime; } }
        public static int frameCount { get { return s_frameCount; } }
        public static float timeScale
        {
            get { return s_timeScale; }
            set { s_timeScale = value < 0f ? 0f : value; }
        }
        public static int captureFramerate { get; set; }

        internal static void Reset()
        {
            s_time = s_unscaledTime = s_deltaTime = s_unscaledDeltaTime = s_fixedTime = 0f;
            s_realtime = s_levelLoadTime = s_smoothDeltaTime = 0f;
            s_frameCount = 0;
            s_inFixedStep = false;
            s_timeScale = 1f;
            fixedDeltaTime = 0.02f;
            captureFramerate = 0;
        }
    }
}
