/*
 * Describes a roll as a number of dice, a die type and a roll type.
 */
using NortaTec.Adventures.Data.AdventureEnums;

namespace NortaTec.Adventures.Data.AdventureModels
{
	public class RollConfiguration
	{
		public int NumberOfDie { get; set; }
		public DieType DieType { get; set; }
		public RollType RollType { get; set; }
	}
}
