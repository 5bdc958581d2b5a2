/*
 * Keeps a character's items in two sorted lists for an inventory view. Items with the COIN or
 * TREAS attribute go to Treasures, and all others go to Inventory. InitializeCharacter sets the
 * character, subscribes weak listeners to four character signals and builds both lists. A drop or
 * an equip change updates the single matching entry in Inventory when one is found, and otherwise
 * falls back to a full rebuild. Reinitialization of the current character and any item acquisition
 * rebuild both lists. InventorySorter and TreasureSorter set the order of the two collections.
 */
using System;
using System.Collections.Generic;
using Assets.ViewModels.AdventureRunner;
using Assets.ViewModels.Common;
using Assets.ViewModels.Interfaces;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureSignals;
using NortaTec.Adventures.Data.AdventureModels.Extensions;
using System.Linq;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using System.Linq.Expressions;

namespace Assets.ViewModels.AdventureRunner
{
    public class CharacterInventoryViewModel
    {
        public CharacterInventoryViewModel()
        {
            // Each collection is created once with its comparer and afterwards is only cleared and
            // refilled, so bound views keep the same instances.
            Treasures = new SortedObservableCollection<BaseItemViewModel>(new TreasureSorter());

            Inventory = new SortedObservableCollection<BaseItemViewModel>(new InventorySorter());
        }

        public CommonHeaderViewModel Header { get; protected set; }
        public string ImagePath { get; protected set; }
        public Character Character { get; protected set; }
        public int CurrentInventorySize { get; protected set; }
        public int MaxInventorySize { get; protected set; }
        /// <summary>
        /// A fixed display string. Unlike Inventory, treasure has no size values.
        /// </summary>
        public string TreasureCapacity { get { return "∞";  } }
        public SortedObservableCollection<BaseItemViewModel> Inventory { get; private set; }
        public SortedObservableCollection<BaseItemViewModel> Treasures { get; private set; }
        public string NoInventoryText { get; protected set; }
        public string NoTreasuresText { get; protected set; }

        /// <summary>
        /// Called from InitializeCharacter, so each call to that method subscribes again. Nothing
        /// in this class removes these listeners.
        /// </summary>
        protected virtual void RegisterSignals()
        {
            CharacterSignals.ReInitialized.AddWeakListener(OnCharacterReInitialized);
            CharacterSignals.ItemsAquired.AddWeakListener(OnItemsAquired);
            CharacterSignals.ItemDropped.AddWeakListener(OnItemDropped);
            CharacterSignals.EquippedItemsUpdated.AddWeakListener(OnEquippedItemsUpdated);
        }

        private void OnCharacterReInitialized(Character character)
        {
            if (Character == character)
            {
                BuildInventory();
            }
        }

        protected void InitializeCharacter(Character character)
        {
            Character = character;
            ImagePath = Character.ImagePath;
            RegisterSignals();
            BuildInventory();
        }

        /// <summary>
        /// Rebuilds both lists regardless of which character acquired the items.
        /// </summary>
        private void OnItemsAquired(Character character, ICollection<AdventureObject> items)
        {
            BuildInventory();
        }

        private void OnItemDropped(Character character, AdventureObject item)
        {
            // Matching compares the Item instance and searches only Inventory. Dropping a
            // treasure, or an item with no view model, therefore triggers a full rebuild.
            var itemVm = Inventory.FirstOrDefault(t => t.Item == item);
            if (itemVm != null)
            {
                Inventory.Remove(itemVm);
                UpdateInventorySizeValues();
            }
            else
            {
                BuildInventory();
            }
        }

        private void OnEquippedItemsUpdated(Character character, AdventureObject item)
        {
            var itemVm = Inventory.FirstOrDefault(t => t.Item == item);
            if (itemVm != null)
            {
                // Refresh runs before Resort because the equipped flag decides the item's position
                // under InventorySorter.
                itemVm.Refresh();
                Inventory.Resort(itemVm);
                UpdateInventorySizeValues();
            }
            else
            {
                BuildInventory();
            }
        }

        protected virtual void BuildInventory()
        {
            Console.Write("BuildInventory");

            // Both lists are emptied even when Character is null. In that case the size values and
            // empty messages keep their old values.
            ClearInventory();

            if (Character != null)
            {
                if (Character.Items != null && Character.Items.Any())
                {
                    foreach (var item in Character.Items)
                    {
                        // An item with either attribute counts as treasure. Every other item goes
                        // to Inventory, whether it is equipped or not.
                        if (item.HasAttribute("COIN") ||item.HasAttribute("TREAS"))
                        {
                            Treasures.Add(BuildTreasureInventoryItem(item));
                        }
                        else
                        {
                            Inventory.Add(BuildEquipmentInventoryItem(item));
                        }

                    }
                }
                UpdateInventorySizeValues();
            }
        }

        /// <summary>
        /// The two builders are separate override points. Here both create the same
        /// InventoryItemViewModel type.
        /// </summary>
        protected virtual BaseItemViewModel BuildTreasureInventoryItem(AdventureObject item)
        {
            return new InventoryItemViewModel(Character, item);
        }

        protected virtual BaseItemViewModel BuildEquipmentInventoryItem(AdventureObject item)
        {
            return new InventoryItemViewModel(Character, item);
        }

        protected virtual void UpdateInventorySizeValues()
        {
            // The sizes come from the character's attributes, not from counting the lists, and the
            // cast truncates them to int.
            CurrentInventorySize = (int)Character.GetAttributeValueOrZero("INVCURRSIZE");
            MaxInventorySize = (int)Character.GetAttributeValueOrZero("INVMAXSIZE");
            // An empty list shows the fixed message, and a non-empty list shows an empty string.
            NoInventoryText = (Inventory.Count == 0) ? "You have nothing!" : string.Empty;
            NoTreasuresText = (Treasures.Count == 0) ? "You have nothing!" : string.Empty;
        }


        protected void ClearInventory()
        {
            Inventory.Clear();
            Treasures.Clear();
        }
    }
}

/// <summary>
/// Sorts items with EQUIP before those without it, and among EQUIP items puts those whose EQUIPD
/// flag is true first. Remaining ties are ordered by name, ignoring case, and nulls sort last. For
/// example, an equipped Sword, an unequipped equippable Axe and a plain Apple sort as Sword, Axe,
/// Apple.
/// </summary>
public class InventorySorter : Comparer<BaseItemViewModel>
{
    public override int Compare(BaseItemViewModel x, BaseItemViewModel y)
    {
        if (x == null)
        {
            return (y == null) ? 0 : 1;
        }

        if (y == null)
        {
            return -1;
        }

        if (x == y)
        {
            return 0;
        }

        if (x.Item.HasAttribute("EQUIP"))
        {
            if (y.Item.HasAttribute("EQUIP"))
            {
                if (x.Item.IsAttributeFlagTrue("EQUIPD") && !y.Item.IsAttributeFlagTrue("EQUIPD"))
                {
                    return -1;
                }
                if (!x.Item.IsAttributeFlagTrue("EQUIPD") && y.Item.IsAttributeFlagTrue("EQUIPD"))
                {
                    return 1;
                }
                else
                {
                    return String.Compare(x.Item.Name, y.Item.Name, StringComparison.OrdinalIgnoreCase);
                }
            }

            return -1;
        }
        else
        {
            if (y.Item.HasAttribute("EQUIP"))
            {
                return 1;
            }
            else
            {
                return String.Compare(x.Item.Name, y.Item.Name, StringComparison.OrdinalIgnoreCase);
            }
        }

    }
}

/// <summary>
/// Sorts by name, ignoring case, with nulls last. Identical references compare equal before any
/// name is read.
/// </summary>
public class TreasureSorter : Comparer<BaseItemViewModel>
{
    public override int Compare(BaseItemViewModel x, BaseItemViewModel y)
    {
        if (x == null)
        {
            return (y == null) ? 0 : 1;
        }

        if (y == null)
        {
            return -1;
        }

        if (x == y)
        {
            return 0;
        }

        return String.Compare(x.Item.Name, y.Item.Name, StringComparison.OrdinalIgnoreCase);
    }
}
