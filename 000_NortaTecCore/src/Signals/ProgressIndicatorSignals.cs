namespace NortaTec.Core.Signals
{
    /// <summary>
    /// Signals for a progress display. The object argument is whatever is being tracked (an
    /// asset or a group of assets); progress is reported from 0 to 1.
    /// </summary>
    public static class ProgressIndicatorSignals
    {
        public static Signal<string> SetTitle = new Signal<string>();
        public static Signal<object> SetBlockingProgress = new Signal<object>();
        public static Signal<object> SetNonBlockingProgress = new Signal<object>();
        public static Signal<object, float> ReportProgress = new Signal<object, float>();
        public static Signal<object> CompleteProgress = new Signal<object>();
    }
}
