// Stand-in for the Unity engine's Time (no Unity here): the clocks are advanced by the frame step that the host and tests call.
namespace UnityEngine
{
    public static class Time
    {
        static float scale = 1f;

        public static float time { get; private set; }

        public static float deltaTime { get; private set; }

        public static float unscaledTime { get; private set; }

        public static float unscaledDeltaTime { get; private set; }

        public static float realtimeSinceStartup { get; private set; }

        public static int frameCount { get; private set; }

        public static float timeScale
        {
            get => scale;
            set => scale = value < 0f ? 0f : value;
        }

        internal static void Advance(float deltaSeconds)
        {
            frameCount++;
            unscaledDeltaTime = deltaSeconds;
            unscaledTime += deltaSeconds;
            realtimeSinceStartup += deltaSeconds;
            deltaTime = deltaSeconds * scale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            scale = 1f;
            time = deltaTime = unscaledTime = unscaledDeltaTime = realtimeSinceStartup = 0f;
            frameCount = 0;
        }
    }
}
