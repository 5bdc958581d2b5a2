// Stand-in for Wwise's AkSoundEngine (the audio engine). Plays nothing: each call is recorded as a
// line (e.g. "PostEvent(Main_Menu)") that a test can read in Calls.
using System.Globalization;
using UnityEngine;

public static class AkSoundEngine
{
    private static readonly CallLog m_calls = new CallLog();

    /// <summary>The calls recorded so far, oldest first (AkBankManager's too).</summary>
    public static string[] Calls
    {
        get { return m_calls.ToArray(); }
    }

    public static void ClearCalls()
    {
        m_calls.Clear();
    }

    public static void SetRTPCValue(string rtpcName, float value)
    {
        Record("SetRTPCValue(" + rtpcName + ", " + value.ToString(CultureInfo.InvariantCulture) + ")");
    }

    public static void AddBasePath(string basePath)
    {
        Record("AddBasePath(" + basePath + ")");
    }

    public static void SetState(string stateGroup, string state)
    {
        Record("SetState(" + stateGroup + ", " + state + ")");
    }

    public static void PostEvent(string eventName, GameObject gameObject)
    {
        Record("PostEvent(" + eventName + ")");
    }

    public static void PostTrigger(string trigger, GameObject gameObject)
    {
        Record("PostTrigger(" + trigger + ")");
    }

    internal static void Record(string call)
    {
        m_calls.Add(call);
    }
}
