/*
 * Describes a merchant by its identity and image, the items it sells, and two float rates used
 * when buying equipment and treasure.
 */
using System.Collections.Generic;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;

namespace NortaTec.Adventures.Data.AdventureModels
{
	public class Merchant
	{
		public string Id { get; set; }
		public string Name { get; set; }
		public string Description { get; set; }
		public string ImagePath { get; set; }
		public float BuyEquipmentForPercent { get; set; }
		public float BuyTreasureForPercent { get; set; }
		public List<AdventureObject> ItemsToSell { get; set; }
	}
}
