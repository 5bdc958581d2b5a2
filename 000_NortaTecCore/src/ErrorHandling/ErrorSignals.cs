using NortaTec.Core.Signals;

namespace NortaTec.Core.ErrorHandling
{
    public static class ErrorSignals
    {
        /// <summary>
        /// A message to show to the user.
        /// </summary>
        public static Signal<string> Error = new Signal<string>();

        /// <summary>
        /// An error to record; may be dispatched from any thread.
        /// </summary>
        public static Signal<ErrorLog> LogError = new Signal<ErrorLog>();
    }
}
