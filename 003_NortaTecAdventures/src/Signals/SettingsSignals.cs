/*
 * Declares shared signals that carry the whole UserSettings object when it changes, and a bool for
 * whether a video ad is available.
 */
using NortaTec.Adventures.Settings;
using NortaTec.Core.Signals;

namespace NortaTec.Adventures.Signals
{
    public static class SettingsSignals
    {
        public static Signal<UserSettings> SettingChanged = new Signal<UserSettings>();
        public static Signal<bool> VideoAdAvailable = new Signal<bool>(); 
    }
}
