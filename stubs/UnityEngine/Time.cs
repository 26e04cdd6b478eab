// Stand-in for Unity's Time: advanced only when the host steps a frame (EngineHost.Step).
namespace UnityEngine
{
    public static class Time
    {
        static float frameTime;
        static float frameDelta;
        static float fixedTimeValue;
        static bool inFixed;
        static float scale = 1f;

        public static int frameCount { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        internal static int fixedStepCount { get; private set; }
        internal static Coroutine.Phase phase { get; set; } = Coroutine.Phase.Update;

        public static float time
        {
            get { return inFixed ? fixedTimeValue : frameTime; }
        }

        public static float deltaTime
        {
            get { return inFixed ? fixedDeltaTime : frameDelta; }
        }

        /// <summary>
        /// Returns the frame-stepped unscaledTime, so its value holds still for the whole frame.
        /// Unity's realtimeSinceStartup reads the real clock and keeps advancing during a frame.
        /// </summary>
        public static float realtimeSinceStartup
        {
            get { return unscaledTime; }
        }

        public static float timeScale
        {
            get { return scale; }
            set { scale = Mathf.Max(0f, value); }
        }

        internal static void BeginFrame(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            frameDelta = dt * scale;
            frameTime += frameDelta;
            phase = Coroutine.Phase.FixedUpdate;
        }

        internal static void BeginFixed()
        {
            inFixed = true;
            fixedStepCount++;
            fixedTimeValue += fixedDeltaTime;
        }

        internal static void EndFixed()
        {
            inFixed = false;
        }

        internal static void Reset()
        {
            frameCount = 0;
            frameTime = frameDelta = fixedTimeValue = unscaledTime = unscaledDeltaTime = 0f;
            fixedStepCount = 0;
            inFixed = false;
            scale = 1f;
            fixedDeltaTime = 0.02f;
            phase = Coroutine.Phase.Update;
        }
    }
}
