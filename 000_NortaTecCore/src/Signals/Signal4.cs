using System;

namespace NortaTec.Core.Signals
{
    /// <summary>
    /// A signal with 4 arguments. Dispatch is synchronous on the caller's thread, over the listeners
    /// present when it starts, in the order they were added. Listener exceptions propagate.
    /// </summary>
    public class Signal<T1, T2, T3, T4>
    {
        private readonly ListenerList m_listeners = new ListenerList();

        /// <summary>
        /// Holds the listener until it is removed; adding one twice calls it twice.
        /// </summary>
        public void AddListener(Action<T1, T2, T3, T4> listener)
        {
            m_listeners.Add(listener, false);
        }

        /// <summary>
        /// Runs the listener on the next Dispatch only.
        /// </summary>
        public void AddOneTimeListener(Action<T1, T2, T3, T4> listener)
        {
            m_listeners.Add(listener, true);
        }

        /// <summary>
        /// Holds the listener's target weakly; the entry goes once the target is collected.
        /// </summary>
        public void AddWeakListener(Action<T1, T2, T3, T4> listener)
        {
            m_listeners.AddWeak(listener);
        }

        public void RemoveListener(Action<T1, T2, T3, T4> listener)
        {
            m_listeners.Remove(listener);
        }

        public void Dispatch(T1 arg1, T2 arg2, T3 arg3, T4 arg4)
        {
            m_listeners.Dispatch(listener => ((Action<T1, T2, T3, T4>)listener)(arg1, arg2, arg3, arg4));
        }
    }
}
