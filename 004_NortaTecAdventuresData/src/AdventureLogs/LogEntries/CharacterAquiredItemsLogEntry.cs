/*
 * Logs a character taking a set of items, keeping the character's Guid and an AdventureObjectLog
 * snapshot of each item; the empty constructor lets a reader fill the properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;

namespace NortaTec.Adventures.Data.AdventureLogs.LogEntries
{
    public class CharacterAquiredItemsLogEntry : IAdventureLogEntry
    {
        public int LogEntryId { get; set; }
        public DateTime TimeStamp { get; set; }

        public Guid CharcaterGuid { get; set; }

        public List<AdventureObjectLog> Items { get; set; }

        public CharacterAquiredItemsLogEntry()
        {
        }

        /// <summary>
        /// A null items collection makes Select throw; snapshots follow the collection's
        /// enumeration order.
        /// </summary>
        public CharacterAquiredItemsLogEntry(Character character, ICollection<AdventureObject> items)
        {
            TimeStamp = DateTime.Now;
            CharcaterGuid = character.Guid;
            Items = items.Select(t => new AdventureObjectLog(t)).ToList();
        }
    }
}
