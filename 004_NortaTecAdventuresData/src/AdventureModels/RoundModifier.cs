/*
 * The value stored for each round key in Monster.RoundModifiers: named attributes and named lists
 * of modifiers.
 */
using System.Collections.Generic;
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;

namespace NortaTec.Adventures.Data.AdventureModels
{
	public class RoundModifier
	{
		public Dictionary<string, AdventureAttribute> Attributes { get; set; }
		public Dictionary<string, List<AdventureModifier>> Modifiers { get; set; }
	}
}
