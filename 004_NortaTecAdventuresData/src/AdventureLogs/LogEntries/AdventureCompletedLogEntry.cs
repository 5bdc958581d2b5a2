/*
 * Records why an adventure ended, with a time stamp. The empty constructor lets a reader fill the
 * properties, while the other sets the reason and stamps the local time, leaving LogEntryId at 0.
 */
using System;
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;

namespace NortaTec.Adventures.Data.AdventureLogs.LogEntries
{
    public class AdventureCompletedLogEntry : IAdventureLogEntry
    {
        public int LogEntryId { get; set; }
        public DateTime TimeStamp { get; set; }

        public AdventureCompletedReason CompletedReason { get; set; }

        public AdventureCompletedLogEntry()
        {
        }

        public AdventureCompletedLogEntry(AdventureCompletedReason reason)
        {
            TimeStamp = DateTime.Now;
            CompletedReason = reason;
        }
    }
}
