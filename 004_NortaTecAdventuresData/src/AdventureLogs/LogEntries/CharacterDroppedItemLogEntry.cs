/*
 * Logs a character dropping one item, storing the character's Guid and an AdventureObjectLog
 * snapshot of the item taken at construction; the empty constructor serves readers.
 */
using System;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;

namespace NortaTec.Adventures.Data.AdventureLogs.LogEntries
{
    public class CharacterDroppedItemLogEntry : IAdventureLogEntry
    {
        public int LogEntryId { get; set; }
        public DateTime TimeStamp { get; set; }

        public Guid CharcaterGuid { get; set; }
        public AdventureObjectLog Item { get; set; }

        public CharacterDroppedItemLogEntry()
        {
        }

        public CharacterDroppedItemLogEntry(Character character, AdventureObject item)
        {
            TimeStamp = DateTime.Now;
            CharcaterGuid = character.Guid;
            Item = new AdventureObjectLog(item);
        }
    }
}
