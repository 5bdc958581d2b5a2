/*
 * Times a block with its own stopwatch, apart from ProfileTimer's clock, and reports through
 * ProfileTimer.Mark on Dispose, so nothing is written unless ProfileTimer.Start ran first.
 */
using System;
using System.Diagnostics;

namespace NortaTec.Core.ErrorHandling
{
    /// <summary>
    /// Times a using block; Dispose reports the block's elapsed time through ProfileTimer.Mark.
    /// </summary>
    public sealed class UsableProfileTimer : IDisposable
    {
        private readonly string m_name;
        private readonly Stopwatch m_stopwatch;

        private UsableProfileTimer(string name)
        {
            m_name = name;
            m_stopwatch = Stopwatch.StartNew();
        }

        public static UsableProfileTimer Create(string name)
        {
            return new UsableProfileTimer(name);
        }

        public void Dispose()
        {
            // Stopping first keeps the formatting and Mark's locking out of the measured time.
            m_stopwatch.Stop();
            ProfileTimer.Mark(string.Format("{0} took {1} ms", m_name, m_stopwatch.ElapsedMilliseconds));
        }
    }
}
