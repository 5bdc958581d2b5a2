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

        private static readonly object s_lock = new object();
        private static Store s_store;
        private static string s_loadedFrom;
        private static bool s_dirty;

        static PlayerPrefs()
        {
            AppDomain.CurrentDomain.ProcessExit += (sender, e) =>
            {
                lock (s_lock)
                {
                    if (s_loadedFrom != null && Directory.Exists(Path.GetDirectoryName(s_loadedFrom)))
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
            if (s_store == null || s_loadedFrom != path)
            {
                WritePending();
                s_store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) : new Store();
                s_loadedFrom = path;
                s_dirty = false;
            }
            return s_store;
        }

        /// <summary>"" when the key is absent.</summary>
        public static string GetString(string key)
        {
            return GetString(key, string.Empty);
        }

        public static string GetString(string key, string defaultValue)
        {
            lock (s_lock)
            {
                string value;
                return Current().Strings.TryGetValue(key, out value) ? value : defaultValue;
            }
        }

        public static float GetFloat(string key, float defaultValue)
        {
            lock (s_lock)
            {
                float value;
                return Current().Floats.TryGetValue(key, out value) ? value : defaultValue;
            }
        }

        public static void SetString(string key, string value)
        {
            lock (s_lock)
            {
                Store store = Current();
                store.Floats.Remove(key);
                store.Strings[key] = value;
                s_dirty = true;
            }
        }

        public static void SetFloat(string key, float value)
        {
            lock (s_lock)
            {
                Store store = Current();
                store.Strings.Remove(key);
                store.Floats[key] = value;
                s_dirty = true;
            }
        }

        public static void Save()
        {
            lock (s_lock)
            {
                WritePending();
            }
        }

        private static void WritePending()
        {
            if (s_store == null || !s_dirty)
            {
                return;
            }
            Directory.CreateDirectory(Path.GetDirectoryName(s_loadedFrom));
            File.WriteAllText(s_loadedFrom, JsonSerializer.Serialize(s_store));
            s_dirty = false;
        }
    }
}
