/*
 * Log snapshot of a character, built on AdventureObjectLog, adding the character's Guid, its base
 * attributes and a timestamp. After loading, the Initialize methods pass the base and current
 * attribute dictionaries to AdventureObject.InitializeAttributesDefinitions.
 */
using System;
using System.Collections.Generic;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;

namespace NortaTec.Adventures.Data.AdventureLogs.LogEntries
{
    public class CharacterLogEntry : AdventureObjectLog, IAdventureLogEntry
    {
        public int LogEntryId { get; set; }
        public Dictionary<string, AdventureAttribute> BaseAttributes { get; set; }
        public Guid Guid { get; set; }
        public DateTime TimeStamp { get; set; }

        /// <summary>
        /// Takes the local time, the Guid and the result of GetBaseAttributes, which is stored
        /// without copying.
        /// </summary>
        public CharacterLogEntry(Character character) : base(character)
        {
            TimeStamp = DateTime.Now;
            Guid = character.Guid;
            BaseAttributes = character.GetBaseAttributes();
        }

        /// <summary>
        /// Leaves every field at its default, so both Initialize methods skip null dictionaries
        /// instead of failing.
        /// </summary>
        public CharacterLogEntry()
        {
        }

        public void InitializeBaseAttributes()
        {
            if (BaseAttributes != null)
            {
                AdventureObject.InitializeAttributesDefinitions(BaseAttributes);
            }
        }

        public void InitializeAttributes()
        {
            if (Attributes != null)
            {
                AdventureObject.InitializeAttributesDefinitions(Attributes);
            }
        }
    }
}
