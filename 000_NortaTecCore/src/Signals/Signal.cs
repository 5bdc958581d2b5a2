using System;

namespace NortaTec.Core.Signals
{
    /// <summary>
    /// A signal with no arguments. Dispatch is synchronous on the caller's thread, over the listeners
    /// present when it starts, in the order they were added. Listener exceptions propagate.
    /// </summary>
    public class Signal
    {
        private readonly ListenerList m_listeners = new ListenerList();

        /// <summary>
        /// Holds the listener until it is removed; adding one twice calls it twice.
        /// </summary>
        public void AddListener(Action listener)
        {
            m_listeners.Add(listener, false);
        }

        /// <summary>
        /// Runs the listener on the next Dispatch only.
        /// </summary>
        public void AddOneTimeListener(Action listener)
        {
            m_listeners.Add(listener, true);
        }

        /// <summary>
        /// Holds the listener's target weakly; the entry goes once the target is collected.
        /// </summary>
        public void AddWeakListener(Action listener)
        {
            m_listeners.AddWeak(listener);
        }

        public void RemoveListener(Action listener)
        {
            m_listeners.Remove(listener);
        }

        public void Dispatch()
        {
            m_listeners.Dispatch(listener => ((Action)listener)());
        }
    }
}
