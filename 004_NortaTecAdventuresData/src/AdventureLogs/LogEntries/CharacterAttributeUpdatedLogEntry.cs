/*
 * Logs a change of Amount to one named attribute of a character, together with the IsPermanent
 * flag passed in. The full constructor stamps local time, and the empty one lets a reader fill the
 * properties.
 */
using System;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;

namespace NortaTec.Adventures.Data.AdventureLogs.LogEntries
{
	public class CharacterAttributeUpdatedLogEntry : IAdventureLogEntry
	{
		#region IAdventureLogEntry Interface

		public int LogEntryId { get; set; }

		public DateTime TimeStamp { get; set; }

		#endregion

		#region Public Properties

		public Guid CharcaterGuid { get; set; }

		public string Attribute { get; set; }

		public float Amount { get; set; }

		public bool IsPermanent { get; set; }

		#endregion

		#region Public Constructors

		public CharacterAttributeUpdatedLogEntry()
		{
		}

		public CharacterAttributeUpdatedLogEntry(Character character, string attribute, float amount, bool isPermanent)
		{
			TimeStamp = DateTime.Now;
			CharcaterGuid = character.Guid;
			Attribute = attribute;
			IsPermanent = isPermanent;
			Amount = amount;
		}

		#endregion
	}
}
