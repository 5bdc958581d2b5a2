using System;

namespace NortaTec.Adventures.Data.AdventureModels.Interfaces
{
    /// <summary>
    /// One entry of an adventure log; the id is its position in the log.
    /// </summary>
    public interface IAdventureLogEntry
    {
        int LogEntryId { get; set; }
        DateTime TimeStamp { get; set; }
    }
}
