// Stand-in for Unity's Time: time follows the frames, not the wall clock. One frame is 1/60 s
// unscaled; deltaTime is that times timeScale, taken at the start of the frame.
namespace UnityEngine
{
    public static class Time
    {
        internal const float FrameSeconds = 1f / 60f;
        // Scaled seconds since the start (Unity's Time.time), for WaitForSeconds, Invoke and Destroy(o, t).
        internal static double scaledTime;

        public static float deltaTime { get; private set; } = FrameSeconds;
        public static float unscaledDeltaTime => FrameSeconds;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        public static float realtimeSinceStartup => frameCount * FrameSeconds;

        internal static void BeginFrame()
        {
            frameCount++;
            deltaTime = FrameSeconds * timeScale;
            scaledTime += deltaTime;
        }

        internal static void Reset()
        {
            frameCount = 0;
            scaledTime = 0;
            timeScale = 1f;
            deltaTime = FrameSeconds;
        }
    }
}
