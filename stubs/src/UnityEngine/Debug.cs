// Stand-in for UnityEngine.Debug: log lines go to the process's own standard output (file
// descriptor 1 written as a plain file, never through Console.Out, which the game redirects into
// Debug.Log, nor Console's own stream, which takes Console.Out's lock: a thread writing to
// Console.Out while another logged here deadlocked), and are raised on
// Application.logMessageReceived. Safe from any thread.
using System;
using System.IO;
using Microsoft.Win32.SafeHandles;

namespace UnityEngine
{
    public static class Debug
    {
        private static readonly TextWriter m_out = TextWriter.Synchronized(new StreamWriter(new FileStream(new SafeFileHandle((IntPtr)1, false), FileAccess.Write, 1)) { AutoFlush = true });

        public static void Log(object message)
        {
            Write(LogType.Log, message);
        }

        public static void LogWarning(object message)
        {
            Write(LogType.Warning, message);
        }

        public static void LogError(object message)
        {
            Write(LogType.Error, message);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Write(LogType.Log, string.Format(format, args));
        }

        internal static void LogException(Exception exception)
        {
            Write(LogType.Exception, exception);
        }

        private static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            m_out.WriteLine(type == LogType.Log ? text : type + ": " + text);
            Application.RaiseLogMessage(text, string.Empty, type);
        }
    }
}
