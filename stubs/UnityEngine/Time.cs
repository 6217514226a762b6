// Stand-in for UnityEngine.Time: follows the real clock from EngineHost.Boot; one tick per frame.
using System.Diagnostics;

namespace UnityEngine
{
    public static class Time
    {
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static double last;

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1;
        public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }

        internal static void Reset()
        {
            clock.Restart();
            last = 0;
            time = deltaTime = unscaledDeltaTime = 0;
            frameCount = 0;
            timeScale = 1;
        }

        internal static void Advance()
        {
            double now = clock.Elapsed.TotalSeconds;
            unscaledDeltaTime = (float)(now - last);
            last = now;
            // No cap applies here, unlike Unity, which limits deltaTime to Time.maximumDeltaTime.
            deltaTime = unscaledDeltaTime * timeScale;
            time += deltaTime;
            frameCount++;
        }
    }
}
