/*
 * Log entry recording an item on a character, keyed by the character's Guid. The item is stored as
 * an AdventureObjectLog snapshot, so the entry does not hold the live object.
 */
using System;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;

namespace NortaTec.Adventures.Data.AdventureLogs.LogEntries
{
    public class CharacterEquippedItemsUpdatedLogEntry : IAdventureLogEntry
    {
        public int LogEntryId { get; set; }
        public DateTime TimeStamp { get; set; }
        public Guid CharcaterGuid { get; set; }
        public AdventureObjectLog Item { get; set; }

        public CharacterEquippedItemsUpdatedLogEntry()
        {
        }

        /// <summary>
        /// The timestamp is local time from DateTime.Now, and LogEntryId stays 0 here.
        /// </summary>
        public CharacterEquippedItemsUpdatedLogEntry(Character character, AdventureObject item)
        {
            TimeStamp = DateTime.Now;
            CharcaterGuid = character.Guid;
            Item = new AdventureObjectLog(item);
        }
    }
}
