/*
 * An IAdventureLog whose Record and Completed return without storing or forwarding anything. Every
 * property is get-only and never assigned, so each stays at its default of null or false.
 */
using System.Collections.Generic;
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureLogs.Interfaces;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;

namespace NortaTec.Adventures.Data.AdventureLogs
{
	public class BardsAdventureLog : IAdventureLog
	{
		public string LogFilePath { get; }
		public bool IsCompleted { get; }
		public IAdventureLogHeader Header { get; }
		public IList<IAdventureLogEntry> Entries { get; }
		public void Record<T>(T entry) where T : IAdventureLogEntry
		{
		}
		public void Completed(AdventureCompletedReason reason)
		{
		}
	}
}
