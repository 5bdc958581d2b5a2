/*
 * Keeps an ordered list of entries for one adventure and passes each new entry, and the final
 * completion, to an IAdventureLogSystem. Once the log is completed, further records and
 * completions are ignored.
 */
using System.Collections.Generic;
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureLogs.Interfaces;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;

namespace NortaTec.Adventures.Data.AdventureLogs
{
	public class AdventureLog : IAdventureLog
	{
		public IAdventureLogHeader Header { get; set; }
		public IList<IAdventureLogEntry> Entries { get; set; }
		public string LogFilePath { get; set; }
		public bool IsCompleted { get; set; }

		public IAdventureLogSystem LogSystem { get; set; }

		#region Constructors

		public AdventureLog() { }
		public AdventureLog(IAdventureLogSystem logSystem)
		{
			LogSystem = logSystem;
			Entries = new List<IAdventureLogEntry>();
		}

		public void Record<T>(T entry) where T : IAdventureLogEntry
		{
			if(IsCompleted) return;
			// Count is read before Add, so the id equals the entry's index: the third entry
			// recorded gets 2.
			entry.LogEntryId = Entries.Count;
			Entries.Add(entry);
			LogSystem.WriteToAdventureLog(this, entry);
		}

		public void Completed(AdventureCompletedReason reason)
		{
			if(IsCompleted) return;
			IsCompleted = true;
			
			// The log system finishes the log and returns a path, which is kept as LogFilePath.
			LogFilePath = LogSystem.CompleteAdventureLog(this);
		}
		#endregion
	}
}
