/*
 * Outcome of a roll: its configuration, total, each die's result, a partial flag and untyped tag
 * data.
 */
using System.Collections.Generic;

namespace NortaTec.Adventures.Data.AdventureModels
{
	public class RollResults
	{
		public RollConfiguration Configuration { get; set; }
		public int TotalCount { get; set; }
		public List<int> DieResults { get; set; }
		public bool IsPartialResults { get; set; }
		public object TagData { get; set; }
	}
}
