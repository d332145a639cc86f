/*
 * Stands in for UnityEngine.Time: the clock of the frame loop. Every frame lasts Engine.FrameDelta
 * seconds (scaled by timeScale); realtimeSinceStartup counts the unscaled frame time, so that runs
 * repeat exactly.
 */
namespace UnityEngine
{
    public static class Time
    {
        internal static double timeD;
        internal static double fixedTimeD;
        internal static double realTimeD;
        internal static bool inFixedStep;
        static float frameDelta;

        public static float time { get { return (float)(inFixedStep ? fixedTimeD : timeD); } }

        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : frameDelta; } }

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float timeScale { get; set; } = 1f;

        public static int frameCount { get; private set; }

        public static float realtimeSinceStartup { get { return (float)realTimeD; } }

        internal static void BeginFrame(float delta)
        {
            frameCount++;
            frameDelta = delta * timeScale;
            timeD += frameDelta;
            realTimeD += delta;
        }

        internal static void Reset()
        {
            timeD = fixedTimeD = realTimeD = 0;
            inFixedStep = false;
            frameDelta = 0f;
            frameCount = 0;
            fixedDeltaTime = 0.02f;
            timeScale = 1f;
        }
    }
}
