// Stand-in for UnityEngine.PlayerPrefs: keyed strings and floats kept in PlayerPrefs.json under
// Application.persistentDataPath. Save() writes the file (so do a change of
// persistentDataPath, which then reads the new folder's file, and the process exit).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private class Store
        {
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
            public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
        }

        private static readonly object m_lock = new object();
        private static Store m_store;
        private static string m_loadedFrom;
        private static bool m_dirty;

        static PlayerPrefs()
        {
            AppDomain.CurrentDomain.ProcessExit += (sender, e) =>
            {
                lock (m_lock)
                {
                    if (m_loadedFrom != null && Directory.Exists(Path.GetDirectoryName(m_loadedFrom)))
                    {
                        WritePending();
                    }
                }
            };
        }

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        private static Store Current()
        {
            string path = FilePath;
            if (m_store == null || m_loadedFrom != path)
            {
                WritePending();
                m_store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) : new Store();
                m_loadedFrom = path;
                m_dirty = false;
            }
            return m_store;
        }

        /// <summary>"" when the key is absent.</summary>
        public static string GetString(string key)
        {
            return GetString(key, string.Empty);
        }

        public static string GetString(string key, string defaultValue)
        {
            lock (m_lock)
            {
                string value;
                return Current().Strings.TryGetValue(key, out value) ? value : defaultValue;
            }
        }

        public static float GetFloat(string key, float defaultValue)
        {
            lock (m_lock)
            {
                float value;
                return Current().Floats.TryGetValue(key, out value) ? value : defaultValue;
            }
        }

        public static void SetString(string key, string value)
        {
            lock (m_lock)
            {
                Store store = Current();
                store.Floats.Remove(key);
                store.Strings[key] = value;
                m_dirty = true;
            }
        }

        public static void SetFloat(string key, float value)
        {
            lock (m_lock)
            {
                Store store = Current();
                store.Strings.Remove(key);
                store.Floats[key] = value;
                m_dirty = true;
            }
        }

        public static void Save()
        {
            lock (m_lock)
            {
                WritePending();
            }
        }

        private static void WritePending()
        {
            if (m_store == null || !m_dirty)
            {
                return;
            }
            Directory.CreateDirectory(Path.GetDirectoryName(m_loadedFrom));
            File.WriteAllText(m_loadedFrom, JsonSerializer.Serialize(m_store));
            m_dirty = false;
        }
    }
}
