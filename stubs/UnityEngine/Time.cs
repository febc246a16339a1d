// Stand-in for UnityEngine's Time (Unity engine, not rebuilt): simulated time advanced by Host.Frame, not the clock.
namespace UnityEngine
{
    public static class Time
    {
        internal static double timeD, unscaledD, levelStart;

        public static float time => (float)timeD;
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static float unscaledTime => (float)unscaledD;
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeSinceLevelLoad => (float)(timeD - levelStart);
        public static int frameCount { get; internal set; }

        /// <summary>
        /// Not in Unity: zeroes every clock and restores Unity's default fixedDeltaTime and
        /// timeScale.
        /// </summary>
        internal static void Reset()
        {
            timeD = unscaledD = levelStart = 0;
            deltaTime = unscaledDeltaTime = 0;
            fixedDeltaTime = 0.02f;
            timeScale = 1f;
            frameCount = 0;
        }
    }
}
