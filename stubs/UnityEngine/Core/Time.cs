// Stand-in for UnityEngine.Time: simulated clocks advanced by the player loop (Host.Frame), never the wall clock.
namespace UnityEngine
{
    public static class Time
    {
        internal static float scaledDelta, unscaledDelta;
        internal static double scaledTime, unscaledTime;
        internal static bool inFixedStep;
        static float scale = 1f;

        /// <summary>Inside FixedUpdate this is the fixed step, as in Unity.</summary>
        public static float deltaTime => inFixedStep ? fixedDeltaTime : scaledDelta;
        public static float unscaledDeltaTime => unscaledDelta;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float time => (float)scaledTime;
        public static float realtimeSinceStartup => (float)unscaledTime;
        public static int frameCount { get; internal set; }
        public static float timeScale { get => scale; set => scale = value < 0 ? 0 : value; }

        internal static void Reset()
        {
            scaledDelta = unscaledDelta = 0; scaledTime = unscaledTime = 0;
            inFixedStep = false; scale = 1f; fixedDeltaTime = 0.02f; frameCount = 0;
        }
    }
}
