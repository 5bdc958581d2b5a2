// Stand-in for UnityEngine.Random: pseudo-random numbers.
namespace UnityEngine
{
    public static class Random
    {
        private static readonly object m_lock = new object();
        private static readonly System.Random m_random = new System.Random();

        /// <summary>A float in [0, 1].</summary>
        public static float value
        {
            get
            {
                lock (m_lock)
                {
                    // Never returns 1 here, unlike Unity's inclusive range.
                    return (float)m_random.NextDouble();
                }
            }
        }
    }
}
