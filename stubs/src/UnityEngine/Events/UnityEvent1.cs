// Stand-in for UnityEngine.Events.UnityEvent<T0>: a one-argument UnityEvent; listeners are called
// in order of addition over a copy of the list.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public class UnityEvent<T0> : UnityEventBase
    {
        private readonly List<UnityAction<T0>> m_listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            lock (m_listeners)
            {
                m_listeners.Add(call);
            }
        }

        public void Invoke(T0 arg0)
        {
            UnityAction<T0>[] listeners;
            lock (m_listeners)
            {
                listeners = m_listeners.ToArray();
            }
            foreach (UnityAction<T0> listener in listeners)
            {
                listener(arg0);
            }
        }
    }
}
