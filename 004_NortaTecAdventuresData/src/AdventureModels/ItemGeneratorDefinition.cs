/*
 * Defines an item generator: the texts shown for its results, a sound flag, and named event
 * groups, item templates and roll lookup tables.
 */
using System.Collections.Generic;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;

namespace NortaTec.Adventures.Data.AdventureModels
{
	public class ItemGeneratorDefinition
	{
		public string Name { get; set; }
		public string NothingText { get; set; }
		public string SingleItemListHeader { get; set; }
		public string MultipleItemListHeader { get; set; }
		public string ContinueText { get; set; }
		public bool PlayGeneratedItemSound { get; set; }
		public string DefaultEventGroup { get; set; }

		public Dictionary<string, AdventureEventGroup> EventGroups { get; set; }
		public Dictionary<string, AdventureObject> Items { get; set; }
		/// <summary>
		/// Values are typed as IRollLookupTable, so float and string tables can share one
		/// dictionary.
		/// </summary>
		public Dictionary<string, IRollLookupTable> RollLookupTables { get; set; }
	}
}
