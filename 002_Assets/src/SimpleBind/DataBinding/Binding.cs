using System;

namespace SimpleBind.DataBinding
{
    /// <summary>
    /// Copies a source value to its target. Update pushes the value when it changed since the last
    /// push, or always when forced.
    /// </summary>
    public class Binding
    {
        private readonly Func<object> m_getSource;
        private readonly Action<object> m_setTarget;
        private object m_lastValue;
        private bool m_hasValue;

        public Binding(Func<object> getSource, Action<object> setTarget)
        {
            m_getSource = getSource;
            m_setTarget = setTarget;
        }

        public void Update(bool force)
        {
            var value = m_getSource();
            if (force || !m_hasValue || !Equals(value, m_lastValue))
            {
                m_lastValue = value;
                m_hasValue = true;
                m_setTarget(value);
            }
        }
    }
}
