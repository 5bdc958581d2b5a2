/*
 * Log entry recording a key and value set on a character, with the character's Guid and the local
 * time of creation. LogEntryId is left at 0 by the constructor.
 */
using System;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;

namespace NortaTec.Adventures.Data.AdventureLogs.LogEntries
{
    public class CharacterTagUpdatedLogEntry : IAdventureLogEntry
    {
        public int LogEntryId { get; set; }
        public DateTime TimeStamp { get; set; }
        public Guid CharcaterGuid { get; set; }
        public string Key { get; set; }
        public string Value { get; set; }
        public CharacterTagUpdatedLogEntry()
        {
        }

        public CharacterTagUpdatedLogEntry(Character character, string key, string value)
        {
            TimeStamp = DateTime.Now;
            CharcaterGuid = character.Guid;
            Key = key;
            Value = value;
        }
    }
}
