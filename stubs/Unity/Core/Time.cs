// Stand-in for UnityEngine.Time (Unity engine), written from its callers: frame time only, advanced by Host.Step.
namespace UnityEngine
{
    public static class Time
    {
        internal static double s_Time;
        internal static double s_Unscaled;
        internal static int s_FrameCount;
        internal static double s_LevelLoad;
        static float s_DeltaTime;
        static float s_TimeScale = 1f;

        internal static void Advance()
        {
            s_FrameCount++;
            s_DeltaTime = Host.FrameTime * s_TimeScale;
            s_Time += s_DeltaTime;
            s_Unscaled += Host.FrameTime;
        }

        internal static void ResetState()
        {
            s_Time = 0; s_Unscaled = 0; s_FrameCount = 0; s_LevelLoad = 0; s_DeltaTime = 0f; s_TimeScale = 1f;
        }

        public static float deltaTime { get { return s_DeltaTime; } }
        public static float unscaledDeltaTime { get { return s_FrameCount == 0 ? 0f : Host.FrameTime; } }
        public static float smoothDeltaTime { get { return s_DeltaTime; } }
        public static float fixedDeltaTime { get { return Host.FrameTime; } set { } }
        public static float fixedUnscaledDeltaTime { get { return Host.FrameTime; } }
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static float time { get { return (float)s_Time; } }
        public static double timeAsDouble { get { return s_Time; } }
        public static float fixedTime { get { return (float)s_Time; } }
        public static float unscaledTime { get { return (float)s_Unscaled; } }
        public static double unscaledTimeAsDouble { get { return s_Unscaled; } }
        public static float realtimeSinceStartup { get { return (float)s_Unscaled; } }
        public static double realtimeSinceStartupAsDouble { get { return s_Unscaled; } }
        public static float timeSinceLevelLoad { get { return (float)(s_Time - s_LevelLoad); } }
        public static int frameCount { get { return s_FrameCount; } }
        public static int renderedFrameCount { get { return s_FrameCount; } }
        public static float timeScale
        {
            get { return s_TimeScale; }
            set { s_TimeScale = value < 0f ? 0f : value; }
        }
        public static int captureFramerate { get; set; }
    }
}
