/*
 * Named tables that map an int roll key to a value, with float and string subclasses of one
 * generic table. TryGetValue returns the value as object, so callers can use any table through
 * IRollLookupTable.
 */
using System.Collections.Generic;
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;

namespace NortaTec.Adventures.Data.AdventureModels
{
	public class RollLookupTable : RollLookupTable<float> {}
	public class RollStringLookupTable : RollLookupTable<string> {}

	public class RollLookupTable<T> : IRollLookupTable
	{
		public string Name { get; set; }
		public string Description { get; set; }
		public RollConfiguration Config { get; set; }
		public Dictionary<int, T> Values { get; set; }

		public bool TryGetValue(int key, out object value)
		{
			T result;
			if (Values.TryGetValue(key, out result))
			{
				value = result;
				return true;
			}
			// On a miss, value is default(T): 0 for the float table and null for the string table.
			value = default(T);
			return false;
		}
	}
}
