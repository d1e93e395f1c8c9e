// Stand-in for UnityEngine's Time (the engine is not on this machine): the frame runner advances
// it by a fixed step scaled by timeScale.
namespace UnityEngine
{
    public static class Time
    {
        internal static double now, unscaledNow;

        public static float deltaTime { get; private set; }

        public static float unscaledDeltaTime { get; private set; }

        public static float time => (float)now;

        public static float unscaledTime => (float)unscaledNow;

        public static float timeScale { get; set; } = 1f;

        public static int frameCount { get; private set; }

        internal static void Advance(float step)
        {
            deltaTime = step * timeScale;
            now += deltaTime;
            unscaledDeltaTime = step;
            unscaledNow += step;
            frameCount++;
        }

        internal static void Reset()
        {
            now = unscaledNow = 0;
            deltaTime = unscaledDeltaTime = 0f;
            timeScale = 1f;
            frameCount = 0;
        }
    }
}
