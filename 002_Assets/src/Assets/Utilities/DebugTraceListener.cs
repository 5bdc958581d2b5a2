using System.Diagnostics;

namespace Assets.Utilities
{
    /// <summary>
    /// Trace listener that sends trace output to Debug.Log.
    /// </summary>
    public class DebugTraceListener : TraceListener
    {
        public override void Write(string message)
        {
            UnityEngine.Debug.Log(message);
        }

        public override void WriteLine(string message)
        {
            UnityEngine.Debug.Log(message);
        }
    }
}
