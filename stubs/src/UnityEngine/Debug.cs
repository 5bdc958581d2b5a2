// Stand-in for UnityEngine.Debug: log lines go to the process's own standard output (opened
// directly, never through Console.Out, which the game may redirect into Debug.Log), and are
// raised on Application.logMessageReceived. Safe from any thread.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Debug
    {
        private static readonly TextWriter s_out = TextWriter.Synchronized(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });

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
            s_out.WriteLine(type == LogType.Log ? text : type + ": " + text);
            Application.RaiseLogMessage(text, string.Empty, type);
        }
    }
}
