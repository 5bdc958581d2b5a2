// Stand-in for UnityEngine.Application. The data paths are settable (the host sets them); the
// persistent and cache folders are created when set. OpenURL opens nothing: it only logs the address.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        private static string m_persistentDataPath;
        private static string m_temporaryCachePath;

        [ThreadStatic] private static bool t_raising;

        /// <summary>
        /// The defaults lie under the system temp folder and the app's base folder; Unity derives
        /// persistentDataPath from the company and product names instead.
        /// </summary>
        static Application()
        {
            string root = Path.Combine(Path.GetTempPath(), "UnityStandIn");
            streamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
            persistentDataPath = Path.Combine(root, "persistent");
            temporaryCachePath = Path.Combine(root, "cache");
        }

        public static event LogCallback logMessageReceived;

        /// <summary>Read-only data shipped with the game.</summary>
        public static string streamingAssetsPath { get; set; }

        public static string persistentDataPath
        {
            get { return m_persistentDataPath; }
            set
            {
                Directory.CreateDirectory(value);
                m_persistentDataPath = value;
            }
        }

        public static string temporaryCachePath
        {
            get { return m_temporaryCachePath; }
            set
            {
                Directory.CreateDirectory(value);
                m_temporaryCachePath = value;
            }
        }

        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL (not opened): " + url);
        }

        internal static void RaiseLogMessage(string condition, string stackTrace, LogType type)
        {
            LogCallback handler = logMessageReceived;
            if (handler == null || t_raising)
            {
                return;
            }
            t_raising = true;
            try
            {
                handler(condition, stackTrace, type);
            }
            finally
            {
                t_raising = false;
            }
        }
    }
}
