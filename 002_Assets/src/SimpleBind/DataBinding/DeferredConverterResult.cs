namespace SimpleBind.DataBinding
{
    /// <summary>
    /// Returned by a converter whose result arrives later. The final value may be set from any
    /// thread; the binding reads it once IsDone is true.
    /// </summary>
    public class DeferredConverterResult
    {
        private volatile bool m_isDone;

        public DeferredConverterResult(object originalValue)
        {
            OriginalValue = originalValue;
        }

        public object OriginalValue { get; private set; }

        public object FinalValue { get; private set; }

        public bool IsDone
        {
            get { return m_isDone; }
        }

        public void SetFinalValue(object value)
        {
            // The value is stored before the flag, so a reader that sees IsDone sees the value.
            FinalValue = value;
            m_isDone = true;
        }
    }
}
