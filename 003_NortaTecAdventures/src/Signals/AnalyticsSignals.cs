/*
 * Static signal carrying a named analytics event and a dictionary of arbitrary event properties.
 */
using System.Collections.Generic;
using NortaTec.Core.Signals;

namespace NortaTec.Adventures.Signals
{
    public static class AnalyticsSignals
    {
        public static Signal<string, Dictionary<string, object>> GenericEvent = new Signal<string, Dictionary<string, object>>();
    }
}
