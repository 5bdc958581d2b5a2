using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using NortaTec.Core.Extentions;
using NortaTec.Core.Signals;

namespace NortaTec.Adventures.Data.AdventureModels
{
	/// <summary>
	/// Holds a character's stored items. COIN and TREAS items are merged into one entry each and
	/// take no slot, while every other stack takes one slot of TotalCapacity.
	/// </summary>
	public class CharacterVault
	{
		public Signal<AdventureObject> ItemAdded = new Signal<AdventureObject>();
		public Signal<AdventureObject> ItemRemoved = new Signal<AdventureObject>();
		public int TotalCapacity { get; set; }
		[IgnoreDataMember]
		public int UsedCapacity { get; private set; }
		public List<AdventureObject> Items { get; set; }
		public string ImagePath { get; set; }
		[IgnoreDataMember]
		public Character Character { get; private set; }

		/// <summary>
		/// Must run before any transfer, because Character and UsedCapacity are only set here.
		/// TotalCapacity is reset to 100 on every call, whatever value was loaded.
		/// </summary>
		public void Initialize(Character character)
		{
			if (Items == null)
			{
				Items = new List<AdventureObject>();
			}
			TotalCapacity = 100;
			ImagePath = "ip:SS-Chest.png";
			Character = character;
			// Counts slots used by loaded items, leaving out COIN and TREAS entries.
			UsedCapacity = Items.Count(ItemCountsTowardsCapacity);
		}

		bool ItemCountsTowardsCapacity(AdventureObject item)
		{
			return !item.HasAttribute("COIN") && !item.HasAttribute("TREAS");
		}

		/// <summary>
		/// Takes out the whole entry whatever its QTY and frees one slot if it took one.
		/// </summary>
		public void DiscardFromValut(AdventureObject item)
		{
			Items.Remove(item);
			if (ItemCountsTowardsCapacity(item))
			{
				UsedCapacity--;
			}

			ItemRemoved.Dispatch(item);
		}

		/// <summary>
		/// Items are added to the vault before they leave the character. A stack refused for lack
		/// of room is not in AcquiredItems, so it stays with the character.
		/// </summary>
		public AcquireItemsResult TransferItemFromCharacter(AdventureObject item)
		{
			var result = AquireItem(item);
			foreach (var acquired in result.AcquiredItems)
			{
				// Each acquired entry holds only the amount that was placed, such as 5 of 12
				// topping up a partial stack, so only that much is taken from the character.
				var amountToRemove = (int)acquired.GetAttributeValueOrZero("QTY");
				var amountRemoved = Character.RemoveItemQuantity(acquired.Name, amountToRemove, false);
				if(amountRemoved != amountToRemove) System.Console.WriteLine("Error: Did not fully transfer items from character");
				ItemAdded.Dispatch(acquired);
			}
			return result;
		}

		/// <summary>
		/// Gives back an item only if this exact instance is in Items, compared by reference.
		/// Otherwise the result lists it as not acquired.
		/// </summary>
		public AcquireItemsResult TransferItemToCharacter(AdventureObject item)
		{
			var itemInVault = Items.FirstOrDefault(t => t == item);
			if (itemInVault == null)
			{
				var emptyResult = new AcquireItemsResult();
				emptyResult.AddNotAcquiredItem(item);
				return emptyResult;
			}

			// A clone is passed so that the character never holds the same instance the vault
			// still lists.
			var itemsAcquired = Character.AquireItems(new List<AdventureObject>{item.Clone()});

			var amountAcquired = 0f;
			foreach (var acquired in itemsAcquired.AcquiredItems)
			{
				amountAcquired += acquired.GetAttributeValueOrZero("QTY");
			}

			// If the character took the full QTY the entry is removed. Otherwise, for example when
			// 3 of 10 fit, 7 are left in the vault.
			if (amountAcquired.EpsilonEqual(itemInVault.GetAttributeValueOrZero("QTY")))
			{
				Items.Remove(itemInVault);
				if (ItemCountsTowardsCapacity(itemInVault))
				{
					UsedCapacity--;
				}
				ItemRemoved.Dispatch(itemInVault);
			}
			else
			{
				itemInVault.ModifyAttribute("QTY", -amountAcquired);
			}

			return itemsAcquired;
		}

		/// <summary>
		/// Places an item in the vault and reports what was placed and what was refused. The loop
		/// over partial stacks never checks capacity, but every new stack does.
		/// </summary>
		AcquireItemsResult AquireItem(AdventureObject item)
		{
			if (Items == null)
			{
				Items = new List<AdventureObject>();
			}

			var acquireItemsResult = new AcquireItemsResult();
			var totalAttemptQuantity = (int)item.GetAttributeValueOrZero("QTY");

			// COIN and TREAS items count as a single item. Only 1 entry of COIN should exist in the inventory
			// and only 1 entry of TREAS should exist. The quantities should be tracked by the QTY attribute.
			if (item.HasAttribute("COIN") || item.HasAttribute("TREAS"))
			{
				// Matched by Name, so a second COIN item with the same name adds to the QTY of the
				// first entry.
				var coinItem = Items.FirstOrDefault(t => t.Name.Equals(item.Name));
				if (coinItem != null)
				{
					coinItem.ModifyAttribute("QTY", totalAttemptQuantity);
				}
				else
				{
					Items.Add(item);
				}

				// Always counted as acquired, because merged entries never check capacity.
				acquireItemsResult.AddAcquiredItem(item);
			}
			else
			{
				// The vault can hold up to 100 items, where an item has a quantity limit defined by the STACKSIZE attribute.
				// For example, an item with a STACKSIZE of 20 would mean that each stack in the vault of that item could only hold 20 items.
				// If the QTY attribute is greater than the STACKSIZE (which are both Adventure attributes), then the item is added into multiple
				// stacks, where the QTY of each stack is STACKSIZE, with the exception of the last stack, which is the QTY remainder. This also means
				// that it takes up more than 1 item slot in the vault.
				// If an item does not have the STACKSIZE attribute, then it has a default STACKSIZE of 1.

				if (totalAttemptQuantity > 0)
				{
					// A STACKSIZE that is missing or truncates to 0 is treated as 1.
					var itemStackLimit = (int)item.GetAttributeValueOrZero("STACKSIZE") == 0 
						? 1
						: (int)item.GetAttributeValueOrZero("STACKSIZE");

					if (itemStackLimit == 1)
					{
						// Simplest case: You can only hold one stack in each item slot, so
						// we create an individual stack in a new item slot for each item.
						if (totalAttemptQuantity == 1)
						{
							// If only 1, then just add it
							AddNewItemStack(item, acquireItemsResult);
						}
						else
						{
							// Otherwise add it individually for each attempted stack size
							for (var i = 0; i < totalAttemptQuantity; i++)
							{
								// Each copy gets QTY 1, so a QTY of 4 fills up to four slots. Once
								// the vault is full, the rest go into the not-acquired list one at
								// a time.
								var newItem = item.Clone();
								newItem.SetAttribute("QTY", 1f);
								AddNewItemStack(newItem, acquireItemsResult);
							}
						}
					}
					else
					{
						//Otherwise, attempt to add to existing partial stacks first
						var partialStacks = Items.
							Where(t => t.Name.Equals(item.Name) && ((int) t.GetAttributeValueOrZero("QTY") < itemStackLimit));

						// Example: with STACKSIZE 20 and a stack at 15, adding 12 puts 5 here and
						// leaves 7 for a new stack.
						foreach (var stack in partialStacks)
						{
							var stackCount = (int)stack.GetAttributeValueOrZero("QTY");
							var fillAmount = System.Math.Min(totalAttemptQuantity, itemStackLimit - stackCount);
							stack.ModifyAttribute("QTY", fillAmount);
							totalAttemptQuantity -= fillAmount;

							var addedStack = item.Clone();
							addedStack.SetAttribute("QTY", fillAmount);
							acquireItemsResult.AddAcquiredItem(addedStack);
							if (totalAttemptQuantity == 0)
							{
								break;
							}
						}
						
						//Then if we still have attempted items to add, create new stacks
						while (totalAttemptQuantity > 0)
						{
							// Example: with 45 left and STACKSIZE 20, new stacks get 20, 20 and 5.
							var addAmount = totalAttemptQuantity <= itemStackLimit
								? totalAttemptQuantity
								: itemStackLimit;
							var newItem = item.Clone();
							newItem.SetAttribute("QTY", addAmount);

							AddNewItemStack(newItem, acquireItemsResult);
							totalAttemptQuantity -= addAmount;
						}
					}
				}
			}

			return acquireItemsResult;
		}

		/// <summary>
		/// Returns false and records the item as not acquired when every slot is used, so the item
		/// is never added past TotalCapacity.
		/// </summary>
		bool AddNewItemStack(AdventureObject item, AcquireItemsResult acquireItemsResult)
		{
			if (UsedCapacity >= TotalCapacity)
			{
				acquireItemsResult.AddNotAcquiredItem(item);
				return false;
			}
			
			Items.Add(item);
			UsedCapacity++;
			acquireItemsResult.AddAcquiredItem(item);
			return true;
		}
	}
}
