using System.Collections.Generic;
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;

namespace NortaTec.Adventures.Data.AdventureLogs.Interfaces
{
    /// <summary>
    /// The record of one character's run through one adventure.
    /// </summary>
    public interface IAdventureLog
    {
        IAdventureLogHeader Header { get; }
        IList<IAdventureLogEntry> Entries { get; }
        string LogFilePath { get; }
        bool IsCompleted { get; }

        /// <summary>
        /// Entries must implement IAdventureLogEntry; the type parameter keeps the entry's concrete
        /// type at the call.
        /// </summary>
        void Record<T>(T entry) where T : IAdventureLogEntry;
        /// <summary>
        /// Closes the log and records why the run ended; None is the zero value of the reason.
        /// </summary>
        void Completed(AdventureCompletedReason reason);
    }
}
