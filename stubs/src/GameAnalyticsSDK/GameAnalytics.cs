// Stand-in for GameAnalyticsSDK.GameAnalytics (the analytics service's SDK). Sends nothing: each
// call is recorded as a line (e.g. "NewDesignEvent(Room:Entered)") that a test can read in Calls.
using System.Globalization;

namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        private static readonly CallLog m_calls = new CallLog();

        /// <summary>The calls recorded so far, oldest first.</summary>
        public static string[] Calls
        {
            get { return m_calls.ToArray(); }
        }

        /// <summary>
        /// Calls and ClearCalls exist only in this stub; the GameAnalytics SDK has neither.
        /// </summary>
        public static void ClearCalls()
        {
            m_calls.Clear();
        }

        public static void Initialize()
        {
            Record("Initialize");
        }

        public static void NewDesignEvent(string eventName)
        {
            Record("NewDesignEvent", eventName);
        }

        public static void NewDesignEvent(string eventName, float eventValue)
        {
            Record("NewDesignEvent", eventName, eventValue);
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, int score)
        {
            Record("NewProgressionEvent", progressionStatus, progression01, score);
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02)
        {
            Record("NewProgressionEvent", progressionStatus, progression01, progression02);
        }

        public static void NewBusinessEvent(string currency, int amount, string itemType, string itemId, string cartType)
        {
            Record("NewBusinessEvent", currency, amount, itemType, itemId, cartType);
        }

        public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
        {
            Record("NewResourceEvent", flowType, currency, amount, itemType, itemId);
        }

        /// <summary>
        /// Arguments use the invariant culture, so 2.5f records as "2.5" everywhere; an enum
        /// records its name and null an empty part.
        /// </summary>
        private static void Record(string call, params object[] args)
        {
            var parts = new string[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                parts[i] = string.Format(CultureInfo.InvariantCulture, "{0}", args[i]);
            }
            m_calls.Add(call + "(" + string.Join(", ", parts) + ")");
        }
    }
}
