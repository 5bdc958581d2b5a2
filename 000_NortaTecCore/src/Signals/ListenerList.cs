using System;
using System.Reflection;

namespace NortaTec.Core.Signals
{
    /// <summary>
    /// The listener store behind every Signal arity. Adding and removing take a lock and replace
    /// the array (copy-on-write); Dispatch walks the array it read at the start, outside the
    /// lock, in insertion order. An entry removed during a dispatch is skipped for the rest of it;
    /// entries added during a dispatch first run on the next one.
    /// </summary>
    internal sealed class ListenerList
    {
        private sealed class Entry
        {
            public Delegate Listener;          // strong listeners
            public WeakReference WeakTarget;   // weak listeners with an instance target
            public MethodInfo Method;
            public Type DelegateType;
            public bool OneTime;
            public volatile bool Removed;
        }

        private readonly object m_lock = new object();
        private volatile Entry[] m_entries = new Entry[0];

        public void Add(Delegate listener, bool oneTime)
        {
            if (listener == null)
            {
                return;
            }
            Append(new Entry { Listener = listener, OneTime = oneTime });
        }

        public void AddWeak(Delegate listener)
        {
            if (listener == null)
            {
                return;
            }
            if (listener.Target == null)
            {
                // A static method has nothing to let go of: held like a normal listener.
                Append(new Entry { Listener = listener });
                return;
            }
            Append(new Entry
            {
                WeakTarget = new WeakReference(listener.Target),
                Method = listener.Method,
                DelegateType = listener.GetType()
            });
        }

        /// <summary>
        /// Removes the first entry matching the listener (same target and method).
        /// </summary>
        public void Remove(Delegate listener)
        {
            if (listener == null)
            {
                return;
            }
            lock (m_lock)
            {
                foreach (Entry entry in m_entries)
                {
                    if (!entry.Removed && Matches(entry, listener))
                    {
                        RemoveEntry(entry);
                        return;
                    }
                }
            }
        }

        public void Dispatch(Action<Delegate> invoke)
        {
            Entry[] snapshot = m_entries;
            foreach (Entry entry in snapshot)
            {
                if (entry.Removed)
                {
                    continue;
                }
                Delegate listener = entry.Listener;
                if (listener == null)
                {
                    object target = entry.WeakTarget.Target;
                    if (target == null)
                    {
                        Drop(entry);
                        continue;
                    }
                    listener = Delegate.CreateDelegate(entry.DelegateType, target, entry.Method);
                }
                if (entry.OneTime && !Drop(entry))
                {
                    // Another dispatch already took this one-time listener.
                    continue;
                }
                invoke(listener);
            }
        }

        private static bool Matches(Entry entry, Delegate listener)
        {
            if (entry.Listener != null)
            {
                return entry.Listener.Equals(listener);
            }
            return entry.Method == listener.Method && ReferenceEquals(entry.WeakTarget.Target, listener.Target);
        }

        private void Append(Entry entry)
        {
            lock (m_lock)
            {
                Entry[] entries = new Entry[m_entries.Length + 1];
                Array.Copy(m_entries, entries, m_entries.Length);
                entries[m_entries.Length] = entry;
                m_entries = entries;
            }
        }

        /// <summary>
        /// Marks the entry removed and takes it out of the list; false if it was already removed.
        /// </summary>
        private bool Drop(Entry entry)
        {
            lock (m_lock)
            {
                if (entry.Removed)
                {
                    return false;
                }
                RemoveEntry(entry);
                return true;
            }
        }

        private void RemoveEntry(Entry entry)
        {
            entry.Removed = true;
            m_entries = Array.FindAll(m_entries, e => !ReferenceEquals(e, entry));
        }
    }
}
