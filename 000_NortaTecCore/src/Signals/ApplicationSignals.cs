namespace NortaTec.Core.Signals
{
    /// <summary>
    /// Application lifetime signals.
    /// </summary>
    public static class ApplicationSignals
    {
        /// <summary>
        /// Sent once start-up has finished.
        /// </summary>
        public static Signal ApplicationInitialized = new Signal();
        public static Signal ApplicationShutdown = new Signal();
    }
}
