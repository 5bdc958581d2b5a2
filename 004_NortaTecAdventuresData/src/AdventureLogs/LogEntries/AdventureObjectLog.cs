/*
 * Holds a serializable snapshot of an AdventureObject, with its items as nested snapshots, and can
 * turn itself back into an AdventureObject.
 */
using System.Collections.Generic;
using System.Linq;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using MoonSharp.Interpreter;

namespace NortaTec.Adventures.Data.AdventureLogs.LogEntries
{
	public class AdventureObjectLog
	{
        private AdventureObject m_builtAdventureObject;

		public string Name { get; set; }

		public string PluralName { get; set; }

		public Dictionary<string, AdventureAttribute> Attributes { get; set; }

        public Dictionary<string, List<AdventureModifier>> Modifiers { get; set; }

		public Dictionary<string, string> Tags { get; set; }

		public Dictionary<string, AdventureAttribute> Requirements { get; set; }

		public List<AdventureObjectLog> Items { get; set; }

        public AdventureObjectLog()
        {
        }

        /// <summary>
        /// Attribute and requirement values are cloned, so later changes to the live object's
        /// attributes leave the log alone. The modifier dictionary is new, but its lists are the
        /// same instances, and null collections stay null.
        /// </summary>
        public AdventureObjectLog(AdventureObject adventureObject)
        {
            Name = adventureObject.Name;
            PluralName = adventureObject.PluralName;

            if (adventureObject.Attributes != null)             Attributes = adventureObject.Attributes.ToDictionary(t => t.Key, t => t.Value.Clone());
            if (adventureObject.Modifiers != null)              Modifiers = adventureObject.Modifiers.ToDictionary(t => t.Key, t => t.Value);
            if (adventureObject.Tags != null)                   Tags = adventureObject.Tags.ToDictionary(t => t.Key, t => t.Value);
            if (adventureObject.Requirements != null)           Requirements = adventureObject.Requirements.ToDictionary(t => t.Key, t => t.Value.Clone());
            if (adventureObject.Items != null)                   Items = adventureObject.Items.Select(t => new AdventureObjectLog(t)).ToList();
        }

        /// <summary>
        /// Builds once and caches, so later calls return the same object even if the properties
        /// have changed since. The built object shares this log's dictionaries rather than copying
        /// them. A null Items becomes an empty list, while null Attributes, Modifiers, Tags or
        /// Requirements stay null.
        /// </summary>
        public AdventureObject BuildAdventureObject()
        {
            if (m_builtAdventureObject == null)
            {
                m_builtAdventureObject = new AdventureObject
                {
                    Name = Name,
                    PluralName = PluralName,
                    Attributes = Attributes,
                    Modifiers = Modifiers,
                    Tags = Tags,
                    Items = Items != null ? Items.Select(t => t.BuildAdventureObject()).ToList() : new List<AdventureObject>(),
                    Requirements = Requirements
                };
            }

            return m_builtAdventureObject;
        }

	}
}
