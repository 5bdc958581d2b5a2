/*
 * Sets up application-wide logging once, for the first instance, which survives scene loads; any
 * later instance removes itself. Inspector flags choose which outputs run: console output
 * redirected to a debug writer, trace output added to the debug log, each Unity log message posted
 * as a form to a remote endpoint, and a profile timer. The application version is then logged, as
 * a profiler mark when the timer is on.
 */
using System.Collections;
using System.Diagnostics;
using NortaTec.Core.ErrorHandling;
using UnityEngine;

public class LoggingHooks : MonoBehaviour {
    public bool EnableConsoleForwarder = true;
    public bool EnableTraceForwarder = true;
    public bool EnableProfileTimer;
    public bool SendToLoggly;

    static LoggingHooks m_instance = null;

    private void Awake()
    {
        if (m_instance != null)
        {
            if (m_instance != this)
            {
                // Removes only this component, not its GameObject, so one set of hooks stays
                // installed.
                DestroyImmediate(this);
            }
            return;
        }
        DontDestroyOnLoad(this);
        m_instance = this;
        // Forward the debug.log output into the console
        if (EnableConsoleForwarder)
        {
            Assets.Utilities.DebugLogWriter debugWriter = new Assets.Utilities.DebugLogWriter();
            System.Console.SetOut(debugWriter);
        }
        // Forward all Trace output to the debug.log
        if (EnableTraceForwarder)
        {
           Trace.Listeners.Add(new Assets.Utilities.DebugTraceListener());
        }
        // Every Unity log message, whatever its level, starts its own upload coroutine.
        if (SendToLoggly) {
            Application.logMessageReceived += SendLogMessageToLoggly;
        }
        // Begin profiler
        if (EnableProfileTimer)
        {
            ProfileTimer.Start();
        }
        LogApplicationData();
	}

    private void LogApplicationData() {
        Assets.Scripts.Models.VersionModel versionData = Resources.Load<Assets.Scripts.Models.VersionModel>("version");
        // Falls back to a fixed text when the version resource can't be loaded.
        string msg = ("NortaTec.Adventures Version: " + (versionData != null ? versionData.toVersionString() : "Version Not Found"));
        if ( EnableProfileTimer ) {
            ProfileTimer.Mark(msg);
        } else {
            Debug.Log(msg);
        }
    }

    private void SendLogMessageToLoggly(string logString, string stackTrace, LogType type)
    {
        string level = type.ToString();
        WWWForm logForm = new WWWForm();

        // Add fields to be logged
        logForm.AddField("LEVEL", level); // Loggly assigns some terms to the LEVEL field making them searchable e.g. error, debug, fatal
        logForm.AddField("Message", logString);
        logForm.AddField("Stack_Trace", stackTrace);
        logForm.AddField("Device_Model", SystemInfo.deviceModel);
        logForm.AddField("Device_Id", SystemInfo.deviceUniqueIdentifier);

        // The coroutine runs on this component, so pending uploads stop if it is destroyed.
        StartCoroutine(SendDataToLoggly(logForm));
    }

    public IEnumerator SendDataToLoggly(WWWForm form)
    {
        WWW sendLog = new WWW("http://logs-01.loggly.com/inputs/YOUR_LOGGLY_TOKEN/tag/maapp", form); // Paste loggly url and append /tag/yourNameTag
        // Yielding the request waits until it finishes; the response is never read.
        yield return sendLog;
    }

}
