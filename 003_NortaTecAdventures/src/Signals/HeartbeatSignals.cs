/*
 * Static signals that each broadcast one updated value to listeners. The values are online status,
 * a string id, integer intervals, loop times and costs, a string of secondary tiers, and
 * timestamps for refreshed metadata, soundbanks and store data.
 */
using NortaTec.Core.Signals;
using System;

namespace NortaTec.Adventures.Signals
{
    public static class HeartbeatSignals
    {
        public static Signal<bool> HeartbeatOnlineUpdated = new Signal<bool>();
        public static Signal<string> IpIdUpdated = new Signal<string>();
        public static Signal<int> HeartbeatIntervalUpdated = new Signal<int>();
        public static Signal<DateTime> MetaDataUpdated = new Signal<DateTime>();
        public static Signal<DateTime> SoundbanksUpdated = new Signal<DateTime>();
        public static Signal<DateTime> StoreDataUpadated = new Signal<DateTime>();
        public static Signal<string> PlayWithCurrencySecondaryTiersUpdated = new Signal<string>();
        public static Signal<int> CoolDownLoopTimeUpdate = new Signal<int>();
        public static Signal<int> CooldownTicketsPerHourCost = new Signal<int>();
    }
}
