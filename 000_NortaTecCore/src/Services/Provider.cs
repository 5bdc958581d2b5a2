using System;
using System.Collections.Generic;

namespace NortaTec.Core.Services
{
    /// <summary>
    /// Process-wide service locator. A registration replaces any earlier one under the same
    /// type; Get never throws and returns null when nothing fits. Safe from any thread.
    /// </summary>
    public static class Provider
    {
        private static readonly object m_lock = new object();
        // Registration order is kept so that the lookup by assignability finds the latest.
        private static readonly List<KeyValuePair<Type, object>> m_entries = new List<KeyValuePair<Type, object>>();

        /// <summary>
        /// Registers the instance under T.
        /// </summary>
        public static void Register<T>(object instance)
        {
            Add(typeof(T), instance);
        }

        /// <summary>
        /// Registers the instance under its runtime type.
        /// </summary>
        public static void Register(object instance)
        {
            if (instance == null)
            {
                return;
            }
            Add(instance.GetType(), instance);
        }

        /// <summary>
        /// Returns the instance registered under T, else the most recently registered instance
        /// that is a T, else null.
        /// </summary>
        public static T Get<T>()
        {
            lock (m_lock)
            {
                foreach (KeyValuePair<Type, object> entry in m_entries)
                {
                    if (entry.Key == typeof(T))
                    {
                        return entry.Value is T registered ? registered : default(T);
                    }
                }
                for (int i = m_entries.Count - 1; i >= 0; i--)
                {
                    if (m_entries[i].Value is T match)
                    {
                        return match;
                    }
                }
            }
            return default(T);
        }

        private static void Add(Type key, object instance)
        {
            lock (m_lock)
            {
                m_entries.RemoveAll(e => e.Key == key);
                if (instance != null)
                {
                    m_entries.Add(new KeyValuePair<Type, object>(key, instance));
                }
            }
        }
    }
}
