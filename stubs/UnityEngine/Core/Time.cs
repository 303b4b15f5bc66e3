// Stand-in for the Unity engine: Time, advanced by the frame loop in fixed steps of simulated time.
namespace UnityEngine
{
    public static class Time
    {
        static float scale = 1f;
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// This counts only simulated steps here, while Unity's value is real elapsed time, which
        /// keeps passing between and during frames.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; private set; }
        public static float timeScale
        {
            get { return scale; }
            set { if (value < 0f) throw new UnityException("Time.timeScale is out of range"); scale = value; }
        }

        internal static void Advance(float step)
        {
            frameCount++;
            unscaledDeltaTime = step;
            unscaledTime += step;
            deltaTime = step * scale;
            time += deltaTime;
        }

        internal static void ResetAll()
        {
            scale = 1f; time = 0f; unscaledTime = 0f; deltaTime = 0f; unscaledDeltaTime = 0f; frameCount = 0; fixedDeltaTime = 0.02f;
        }
    }
}
