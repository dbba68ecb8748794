// Stand-in for UnityEngine.Time (Unity engine), written from its callers: frame time only, advanced by Host.Step.
namespace UnityEngine
{
    public static class Time
    {
        internal static double s_Time;
        internal static double s_Unscaled;
        internal static int s_FrameCount;
        static float s_DeltaTime;

        internal static void Advance()
        {
            s_FrameCount++;
            s_DeltaTime = Host.FrameTime * timeScale;
            s_Time += s_DeltaTime;
            s_Unscaled += Host.FrameTime;
        }

        internal static void ResetState()
        {
            s_Time = 0; s_Unscaled = 0; s_FrameCount = 0; s_DeltaTime = 0f; timeScale = 1f;
        }

        public static float time { get { return (float)s_Time; } }
        public static int frameCount { get { return s_FrameCount; } }
        /// <summary>The rate game time passes at: deltaTime is the frame time times this.</summary>
        public static float timeScale = 1f;

        public static float deltaTime { get { return s_DeltaTime; } }
        public static float unscaledDeltaTime { get { return s_FrameCount == 0 ? 0f : Host.FrameTime; } }
        public static float realtimeSinceStartup { get { return (float)s_Unscaled; } }
    }
}
