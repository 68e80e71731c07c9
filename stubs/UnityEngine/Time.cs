// Stand-in for the engine's UnityEngine.Time: game time advanced by EngineLoop one fixed step per frame.
using System.Diagnostics;

namespace UnityEngine
{
    public static class Time
    {
        static readonly Stopwatch clock = Stopwatch.StartNew();
        internal static float currentTime;
        internal static int frames;

        public static float timeScale { get; set; } = 1;

        public static float unscaledDeltaTime => EngineLoop.frameTime;

        public static float deltaTime => EngineLoop.frameTime * timeScale;

        public static float time => currentTime;

        /// <summary>
        /// Read-only and equal to the frame step here, unlike the engine's settable fixedDeltaTime.
        /// </summary>
        public static float fixedDeltaTime => EngineLoop.frameTime;

        public static float fixedTime => currentTime;

        public static int frameCount => frames;

        public static float realtimeSinceStartup => (float)clock.Elapsed.TotalSeconds;
    }
}
