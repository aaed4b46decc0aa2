// Stand-in for the Unity engine's Time (not the real engine): a fixed 1/60 s step per host frame.
namespace UnityEngine
{
    public static class Time
    {
        const float Step = 1f / 60f;
        internal static double timeD, unscaledD;

        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time => (float)timeD;
        public static float unscaledTime => (float)unscaledD;
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get; private set; }
        public static float realtimeSinceStartup => (float)EngineHost.clock.Elapsed.TotalSeconds;

        internal static void Advance()
        {
            frameCount++;
            // Every frame adds exactly Step here, while Unity measures each frame's real duration.
            unscaledDeltaTime = Step;
            deltaTime = Step * timeScale;
            timeD += deltaTime;
            unscaledD += Step;
        }

        internal static void ResetTime()
        {
            timeD = unscaledD = 0;
            deltaTime = unscaledDeltaTime = Step;
            frameCount = 0;
            timeScale = 1;
        }
    }
}
