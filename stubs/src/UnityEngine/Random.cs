// Stand-in for UnityEngine.Random: pseudo-random numbers; InitState seeds them (for a test's own call).
namespace UnityEngine
{
    public static class Random
    {
        private static readonly object s_lock = new object();
        private static System.Random s_random = new System.Random();

        /// <summary>A float in [0, 1].</summary>
        public static float value
        {
            get
            {
                lock (s_lock)
                {
                    return (float)s_random.NextDouble();
                }
            }
        }

        public static void InitState(int seed)
        {
            lock (s_lock)
            {
                s_random = new System.Random(seed);
            }
        }
    }
}
