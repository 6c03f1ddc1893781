// Stand-in for Unity's UnityEngine.Time: a fixed frame time (0.05 s), game time and frame count.
namespace UnityEngine
{
    public static class Time
    {
        private const float s_DeltaTime = 0.05f;

        public static float deltaTime
        {
            get { return s_DeltaTime; }
        }

        // Seconds of game time at the start of this frame.
        public static float time { get; private set; }

        public static int frameCount { get; private set; }

        internal static void endFrame()
        {
            time += s_DeltaTime;
            frameCount++;
        }
    }
}
