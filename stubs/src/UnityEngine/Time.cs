// Stand-in for UnityEngine.Time: game time, advanced by PlayerLoop.RunFrame.
namespace UnityEngine
{
    public static class Time
    {
        private static float m_deltaTime = 1f / 60f;

        /// <summary>Seconds the current frame advanced (PlayerLoop.FrameTime).</summary>
        public static float deltaTime
        {
            get { return m_deltaTime; }
        }

        internal static float time { get; private set; }

        internal static int frameCount { get; private set; }

        internal static void Advance(float frameTime)
        {
            m_deltaTime = frameTime;
            time += frameTime;
            frameCount++;
        }
    }
}
