using System;
using System.Diagnostics;

namespace NortaTec.Core.ErrorHandling
{
    /// <summary>
    /// Start-up profiling. Mark does nothing until Start has been called; after that each Mark
    /// writes the time since Start and since the previous Mark, with its label.
    /// </summary>
    public static class ProfileTimer
    {
        private static readonly object m_lock = new object();
        private static Stopwatch m_stopwatch;
        private static long m_lastMarkMs;

        public static void Start()
        {
            lock (m_lock)
            {
                m_stopwatch = Stopwatch.StartNew();
                m_lastMarkMs = 0;
            }
        }

        public static void Mark(string label)
        {
            string line;
            lock (m_lock)
            {
                if (m_stopwatch == null)
                {
                    return;
                }
                long now = m_stopwatch.ElapsedMilliseconds;
                line = string.Format("[ProfileTimer] {0} ms (+{1} ms) {2}", now, now - m_lastMarkMs, label);
                m_lastMarkMs = now;
            }
            Console.WriteLine(line);
        }
    }
}
