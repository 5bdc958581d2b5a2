// Stand-in for UnityEngine.Events.UnityEvent: listeners added by code, called in order of
// addition over a copy of the list (a listener may remove itself or others while it runs).
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> m_listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            lock (m_listeners)
            {
                m_listeners.Add(call);
            }
        }

        public void RemoveListener(UnityAction call)
        {
            lock (m_listeners)
            {
                m_listeners.RemoveAll(l => l == call);
            }
        }

        public void Invoke()
        {
            UnityAction[] listeners;
            lock (m_listeners)
            {
                listeners = m_listeners.ToArray();
            }
            foreach (UnityAction listener in listeners)
            {
                listener();
            }
        }
    }
}
