/*
 * Holds one adventure's descriptive data together with its global object, creator settings, rooms,
 * item generator definitions, lookup tables, tags and achievements. Initialize passes down to the
 * global object, the creator settings and every room, skipping any part that is null. Clone builds
 * a separate Adventure whose nested objects, rooms and achievements are copied one by one. Its
 * generator definitions and lookup tables get new dictionaries, but those dictionaries hold the
 * same values as the source. CreateWanderingMonsterTableItemGenerator assembles a dice-driven
 * monster generator and registers it on the adventure it is given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using NortaTec.Adventures.Data.DataPersistance;
using NortaTec.Adventures.Data.Extensions;
using NortaTec.Core.RuntimeTools;
using NortaTec.Core.Services;

namespace NortaTec.Adventures.Data.AdventureModels
{
    public class Adventure
	{
        public bool IsLocked { get; set; }

        public int DisplayIndex { get; set; }

        public string Id { get; set; }

        public string IpId { get; set; }

        public string Name { get; set; }
        public string Description { get; set; }
        public string CoverImage { get; set; }
        public string TitleImage { get; set; }
        public string TopNote { get; set; }
        public string AdditionalDescription { get; set; }
        public string AdditionalHeader { get; set; }
        public string AdditionalInfo { get; set; }
        public string BardsFolderPath { get; set; }
        public string Author { get; set; }
        public string SoundStateKey { get; set; }
        public List<string> AdditionalSoundBanks { get; set; }
        public DateTime SourceFileTimeStamp { get; set; }

		/// <summary>
		/// Global is marked IgnoreDataMember, so a data-contract serializer leaves it out, while
		/// CreatorSettings is kept; Initialize and Clone both cope with Global being null.
		/// </summary>
		[IgnoreDataMember]
		public AdventureObject Global { get; set; }

        public AdventureObject CreatorSettings { get; set; }

        /// <summary>
        /// Rooms, generator definitions and lookup tables are also left out of serialization, so
        /// they must be filled in by other code before Initialize or Clone can use them.
        /// </summary>
        [IgnoreDataMember]
        public IDictionary<string, Room> Rooms { get; set; }

        [IgnoreDataMember]
        public IDictionary<string, ItemGeneratorDefinition> ItemGeneratorDefinitions { get; set; }

        [IgnoreDataMember]
        public IDictionary<string, IRollLookupTable> LookupTables { get; set; }

        public Dictionary<string, string> Tags { get; set; }
        
        public List<Achievement> Achievements { get; set; } 

        /// <summary>
        /// Every new adventure starts with an empty CreatorSettings object, while Global and all
        /// the collections start null.
        /// </summary>
        public Adventure()
		{
            CreatorSettings = new AdventureObject();
		}

		/// <summary>
		/// Call this after the object graph has been filled in, because each part is initialized
		/// only if it is present, and a missing part is never created here.
		/// </summary>
		public void Initialize()
		{
			if (Global != null)
			{
				Global.Initialize();
			}

            if (CreatorSettings != null)
            {
                CreatorSettings.Initialize();
            }

            if (Rooms != null)
			{
				foreach (var room in Rooms.Values)
				{
					room.Initialize();
				}
			}
		}

        /// <summary>
        /// Null collections and nested objects on the source become empty ones on the clone, so the
        /// clone's Global, CreatorSettings, Rooms, tables, tags, sound banks and achievements are
        /// never null.
        /// </summary>
        public Adventure Clone()
        {
            var clone = new Adventure();

            clone.IsLocked = IsLocked;
            clone.DisplayIndex  = DisplayIndex;
            // The suffixes set the clone apart from the source. For example, Id "cave" becomes
            // "cave_clone" and Name "Cave" becomes "Cave(clone)", and cloning that clone gives
            // "cave_clone_clone".
            clone.Id = Id + "_clone";
            clone.IpId = IpId;
            clone.Name = Name + "(clone)";
            clone.Description = Description;
            clone.CoverImage = CoverImage;
            clone.TitleImage = TitleImage;
            clone.TopNote = TopNote;
            clone.AdditionalDescription = AdditionalDescription;
            clone.AdditionalHeader = AdditionalHeader;
            clone.AdditionalInfo = AdditionalInfo;
            clone.Author = Author;
            clone.SoundStateKey = SoundStateKey;
            clone.SourceFileTimeStamp = SourceFileTimeStamp;
            clone.AdditionalSoundBanks = AdditionalSoundBanks != null ? AdditionalSoundBanks.ToList() : new List<string>();
            clone.BardsFolderPath = BardsFolderPath;
            // Global and CreatorSettings are copied through AdventureObject.Clone, so changing
            // attributes, tags or items on the clone leaves the source unchanged.
            clone.Global = Global != null ? Global.Clone() : new AdventureObject();
            clone.CreatorSettings = CreatorSettings != null ? CreatorSettings.Clone() : new AdventureObject();
            // Each room is copied with CloneRoom and kept under the same key.
            clone.Rooms = Rooms != null ? Rooms.ToDictionary(t => t.Key, t => t.Value.CloneRoom()) : new Dictionary<string, Room>();
            // Only the dictionaries are new here: each generator definition and lookup table is
            // the same instance the source holds, so changing one of them affects both adventures.
            clone.ItemGeneratorDefinitions = ItemGeneratorDefinitions != null ? ItemGeneratorDefinitions.ToDictionary(t => t.Key, t => t.Value) : new Dictionary<string, ItemGeneratorDefinition>();
            clone.LookupTables = LookupTables != null ? LookupTables.ToDictionary(t => t.Key, t => t.Value) : new Dictionary<string, IRollLookupTable>();
            clone.Tags = Tags != null ? Tags.ToDictionary(t => t.Key, t => t.Value) : new Dictionary<string, string>();
            // Each achievement is cloned on its own, so the two lists share no entries.
            clone.Achievements = Achievements != null ? Achievements.Select(t => t.Clone()).ToList() : new List<Achievement>();
            return clone;
        }

        /// <summary>
        /// Adds the generator under the key "itemGenerator". The target's ItemGeneratorDefinitions
        /// must not be null, which holds for any adventure made by Clone. Dictionary.Add throws if
        /// that key is already present.
        /// </summary>
        private void CreateWanderingMonsterTableItemGenerator(Adventure clone)
	    {
            var itemGeneratorDefinition = new ItemGeneratorDefinition();
            itemGeneratorDefinition.Name = "Monster";
            itemGeneratorDefinition.NothingText = "You found nothing yo";
            itemGeneratorDefinition.SingleItemListHeader = "Here is your opponent...";
            itemGeneratorDefinition.MultipleItemListHeader = "Here are your opponents...";
            itemGeneratorDefinition.ContinueText = "Begin your combat";
            itemGeneratorDefinition.DefaultEventGroup = "Main";

	        var generatorEvents = new List<AdventureEvent>();

            // Two six-sided dice give totals from 2 to 12, the same range as the lookup table keys
            // added below, and the total is stored as MonsterId on the generator.
            var rollEvent = new AdventureEvents.DiceRollEvent();
            rollEvent.Id = 1;
            rollEvent.Name = "Roll the dice";
            rollEvent.RollConfiguration = new RollConfiguration();
            rollEvent.RollConfiguration.NumberOfDie = 2;
            rollEvent.RollConfiguration.DieType = AdventureEnums.DieType.D6;
            rollEvent.RollConfiguration.RollType = AdventureEnums.RollType.Standard;
            rollEvent.Target = "Generator";
            rollEvent.Attribute = "MonsterId";
            rollEvent.NextEventId = 2;
            generatorEvents.Add(rollEvent);

            // Uses the rolled MonsterId as the key into the table named "MonsterLookup" and stores
            // the value it finds as the generator's MonsterName tag.
            var setTagLookupEvent = new AdventureEvents.SetTagFromLookupEvent();
            setTagLookupEvent.Id = 3;
            setTagLookupEvent.Lookup = "MonsterLookup";
            setTagLookupEvent.Target = "Generator";
            setTagLookupEvent.Key = "MonsterName";
            setTagLookupEvent.LookupKeyTarget = "Generator";
            setTagLookupEvent.LookupKeyAttribute = "MonsterId";
            setTagLookupEvent.NextEventId = 4;
            generatorEvents.Add(setTagLookupEvent);

            // Takes the item named by the generator's MonsterName tag from the generator and puts
            // it into the "Generated" target, with Copy set to true.
            var acquiredMonsterEvent = new AdventureEvents.AquireItemEvent();
            acquiredMonsterEvent.Id = 4;
            acquiredMonsterEvent.From = "Generator";
            acquiredMonsterEvent.Target = "Generated";
            acquiredMonsterEvent.ItemNameTarget = "Generator";
            acquiredMonsterEvent.ItemNameKey = "MonsterName";
            acquiredMonsterEvent.Copy = true;
            acquiredMonsterEvent.NextEventId = 5;
            generatorEvents.Add(acquiredMonsterEvent);

            // Ends the group; it has no NextEventId.
            var completeEvent = new AdventureEvents.CompleteEventGroupEvent();
            completeEvent.Id = 5;
            generatorEvents.Add(completeEvent);

            itemGeneratorDefinition.EventGroups = new Dictionary<string, AdventureEventGroup>();
            var events = new AdventureEventGroup(generatorEvents);
            itemGeneratorDefinition.EventGroups.Add("main", events);

            itemGeneratorDefinition.RollLookupTables = new Dictionary<string, IRollLookupTable>();
            // Has one entry for each possible 2D6 total from 2 to 12, and every entry holds the
            // same text.
            var rolStringLookupTable = new RollStringLookupTable();
            rolStringLookupTable.Name = "MonsterLookup";
            rolStringLookupTable.Description = "Monster Lookup Table";
            rolStringLookupTable.Values = new Dictionary<int, string>();
            rolStringLookupTable.Values.Add(2, "blank");
            rolStringLookupTable.Values.Add(3, "blank");
            rolStringLookupTable.Values.Add(4, "blank");
            rolStringLookupTable.Values.Add(5, "blank");
            rolStringLookupTable.Values.Add(6, "blank");
            rolStringLookupTable.Values.Add(7, "blank");
            rolStringLookupTable.Values.Add(8, "blank");
            rolStringLookupTable.Values.Add(9, "blank");
            rolStringLookupTable.Values.Add(10, "blank");
            rolStringLookupTable.Values.Add(11, "blank");
            rolStringLookupTable.Values.Add(12, "blank");
            itemGeneratorDefinition.RollLookupTables.Add("rollStringLookup", rolStringLookupTable);

            clone.ItemGeneratorDefinitions.Add("itemGenerator", itemGeneratorDefinition);
	    }
	}
}
