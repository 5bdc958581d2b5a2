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
        private static readonly object s_lock = new object();
        private static Stopwatch s_stopwatch;
        private static long s_lastMarkMs;

        public static void Start()
        {
            lock (s_lock)
            {
                s_stopwatch = Stopwatch.StartNew();
                s_lastMarkMs = 0;
            }
        }

        public static void Mark(string label)
        {
            string line;
            lock (s_lock)
            {
                if (s_stopwatch == null)
                {
                    return;
                }
                long now = s_stopwatch.ElapsedMilliseconds;
                line = string.Format("[ProfileTimer] {0} ms (+{1} ms) {2}", now, now - s_lastMarkMs, label);
                s_lastMarkMs = now;
            }
            Console.WriteLine(line);
        }
    }
}
