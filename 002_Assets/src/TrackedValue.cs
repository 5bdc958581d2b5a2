/*
 * Wraps a value together with its previous value and two timestamps. LastUpdated moves on every
 * Update call, and LastModified only when the value actually changes. An optional signal, set
 * through the chainable SetChangeSignal, is dispatched with the new value on each change.
 */
using System;
using NortaTec.Core.Signals;

public class TrackedValue<T>
{
    private Signal<T> m_changeSignal;

    public TrackedValue() : this (default (T)) { }

    public TrackedValue(T initialValue)
    {
        CurrentValue = initialValue;
        LastValue = CurrentValue;
        LastUpdated = DateTime.Now;
        LastModified = LastUpdated;
    }

    public T LastValue { get; private set; }
    public T CurrentValue { get; private set; }

    public DateTime LastModified { get; private set; }
    
    public DateTime LastUpdated { get; private set; }

    public TrackedValue<T> SetChangeSignal(Signal<T> changeSignal)
    {
        m_changeSignal = changeSignal;

        return this;
    }

    public bool Update(T newValue)
    {
        LastUpdated = DateTime.Now;

        // Equality goes through object.Equals, so two nulls count as equal and value types are
        // boxed.
        if (Equals(CurrentValue, newValue))
        {
            return false;
        }

        LastValue = CurrentValue;
        CurrentValue = newValue;

        LastModified = LastUpdated;
        
        if (m_changeSignal != null)
        {
            m_changeSignal.Dispatch(CurrentValue);
        }

        return true;
    }
}
