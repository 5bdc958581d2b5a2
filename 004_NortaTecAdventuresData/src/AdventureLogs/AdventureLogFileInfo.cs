/*
 * Describes one stored adventure log file by its path, name, creation and modification times, and
 * its header.
 */
using System;

namespace NortaTec.Adventures.Data.AdventureLogs
{
	public class AdventureLogFileInfo
	{
		public string FullPath { get; set; }
		public string FileName { get; set; }
		public DateTime CreationDate { get; set; }
		public DateTime LastModifiedDate { get; set; }
		public AdventureLogHeader Header { get; set; }
	}
}
