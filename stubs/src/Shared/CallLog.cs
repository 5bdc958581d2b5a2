// Part of the stand-ins (no outside library): a thread-safe list of recorded calls, kept by the
// stand-ins that send or play nothing (GameAnalytics, Wwise) so that a test can see the calls.
using System.Collections.Generic;

internal sealed class CallLog
{
    private readonly List<string> m_calls = new List<string>();

    public void Add(string call)
    {
        lock (m_calls)
        {
            m_calls.Add(call);
        }
    }

    public string[] ToArray()
    {
        lock (m_calls)
        {
            return m_calls.ToArray();
        }
    }

    public void Clear()
    {
        lock (m_calls)
        {
            m_calls.Clear();
        }
    }
}
