/*
 * An adventure object with no extra fields. Clone and CloneItem both build a new Item and fill it
 * through the base CloneTo.
 */
using NortaTec.Adventures.Data.AdventureModels.Interfaces;

namespace NortaTec.Adventures.Data.AdventureModels
{
	public class Item : AdventureObject
	{
		#region Constructors

		public Item(){}

		public override AdventureObject Clone()
		{
			return CloneItem();
		}

		public Item CloneItem()
		{
			var clone = new Item();
			CloneTo(clone);
			return clone;
		}

		#endregion
	}
}
