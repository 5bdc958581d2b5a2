/*
 * Item entry in a character's inventory outside an adventure, offering sell, equip and unequip
 * commands. If the character has an adventure in progress, every command only shows a dialog
 * saying items can't be changed. The command list depends on the item: equipable items show Equip
 * and Sell, or Unequip and a blank command once equipped. Other items show only Sell, and coins
 * show nothing. Selling prices the item with the merchant's buy percentage, confirms with a
 * dialog, removes the item, adds the gold and saves. Equip and unequip change the character,
 * update the commands through the IsEquipped setter and save.
 */
using Assets.Signals;
using Assets.ViewModels.Dialogs;
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureSignals;
using NortaTec.Adventures.Data.DataPersistance;
using NortaTec.Core.Services;
using NortaTec.Core.Threading;
using SimpleBind.EventBinding;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.ViewModels.AdventureRunner
{
    public class OutOfAdventureInventoryItemViewModel : BaseItemViewModel
    {
        /// <summary>
        /// Blank command placed beside Unequip so an equipped item still has two entries in its
        /// list.
        /// </summary>
        private readonly SimpleBind.EventBinding.Command m_emptyCmd = new SimpleBind.EventBinding.Command(String.Empty, null);
        private bool m_isEquipped;
        private readonly Character m_character;
        private readonly Merchant m_merchant;
        /// <summary>
        /// Price worked out in SellItem and kept until the confirmation runs SellItemExecuted,
        /// which pays it out.
        /// </summary>
        private int m_cost;
        private Command m_sellCmd;
        private Command m_equipCmd;
        private Command m_unequipCmd;

        public OutOfAdventureInventoryItemViewModel(Character character, Merchant merchant, AdventureObject item)
        {
            InitializeItem(item);

            m_character = character;
            m_merchant = merchant;

            // A non-empty InProgressAdventureStoreId means an adventure is under way, so each
            // command is wired to the warning dialog in place of the real action.
            if (string.IsNullOrEmpty(m_character.InProgressAdventureStoreId))
            {
                m_sellCmd = new Command("Sell", SellItem);
                m_equipCmd = new Command("Equip", EquipItem);
                m_unequipCmd = new Command("Unequip", UnEquipItem);
            }
            else
            {
                m_sellCmd = new Command("Sell", NotifyOfPausedAdventure);
                m_equipCmd = new Command("Equip", NotifyOfPausedAdventure);
                m_unequipCmd = new Command("Unequip", NotifyOfPausedAdventure);
            }

            IsEquipable = item.HasAttribute("EQUIP");
            // The field starts false, so for an unequipped item this setter does nothing. The
            // explicit UpdateEquipCommands call below is what fills the list in that case.
            IsEquipped = item.IsAttributeFlagTrue("EQUIPD");

            if (IsEquipable)
            {
                UpdateEquipCommands();
            }
            else if (!Item.HasAttribute("COIN"))
            {
                CommandList.Add(m_sellCmd);
            }
        }

        public bool IsEquipable { get; private set; }

        /// <summary>
        /// Rebuilds the command list only when the value actually changes, so setting the same
        /// value again does nothing.
        /// </summary>
        public bool IsEquipped
        {
            get { return m_isEquipped; }
            private set
            {
                if (value != m_isEquipped)
                {
                    m_isEquipped = value;
                    UpdateEquipCommands();
                }
            }
        }

        private void NotifyOfPausedAdventure()
        {
            var vm = new OkDialogViewModel("Character In Adventure",
                                           string.Format("{0}'s items cannot be modified on this page while in an adventure.", m_character.Name),
                                           () => { });
            ViewSignals.ShowDialog.Dispatch(vm);
        }

        /// <summary>
        /// Re-reads the EQUIPD flag after the base refresh so the commands follow equip changes
        /// made elsewhere.
        /// </summary>
        public override void Refresh()
        {
            base.Refresh();
            IsEquipped = Item.IsAttributeFlagTrue("EQUIPD");
        }

        /// <summary>
        /// Clears and refills the whole list so exactly two commands show for an equipable item.
        /// Non-equipable items keep the list the constructor gave them.
        /// </summary>
        private void UpdateEquipCommands()
        {
            if (IsEquipable)
            {
                if (IsEquipped)
                {
                    CommandList.Clear();
                    CommandList.Add(m_unequipCmd);
                    CommandList.Add(m_emptyCmd);
                }
                else
                {
                    CommandList.Clear();
                    CommandList.Add(m_equipCmd);
                    CommandList.Add(m_sellCmd);
                }
            }
        }

        /// <summary>
        /// Does nothing if the character no longer holds an item with this name. Equipment sells at
        /// the merchant's equipment percentage and anything else at the treasure percentage.
        /// </summary>
        private void SellItem()
        {
            if (m_character.HasItem(Item.Name))
            {
                var buyPercent = Item.HasAttribute("EQUIP")
                                     ? m_merchant.BuyEquipmentForPercent
                                     : m_merchant.BuyTreasureForPercent;

                try
                {
                    // The price is GPV × QTY × percentage, rounded down. For example, GPV 10, QTY
                    // 3 and 0.5 gives floor(15) = 15 gold.
                    m_cost = (int)Math.Floor(
                        Item.GetAttributeValueOrZero("GPV") *
                        Item.GetAttributeValueOrZero("QTY") *
                        buyPercent);

                    var vm = new YesNoDialogViewModel("Sell Item",
                                                      string.Format("Are you sure you want to sell this item for {0} Gold?", m_cost),
                                                      SellItemExecuted,
                                                      () => { });

                    ViewSignals.ShowDialog.Dispatch(vm);
                }
                catch (OverflowException)
                {
                    ViewSignals.ShowDialog.Dispatch(new OkDialogViewModel("Error", "There was a problem selling your item!", null));
                    Debug.LogError("ERROR: Tried to sell an item " + Item.Name + " for negative gold: " + m_cost + " buyPercent = " + buyPercent);
                }
            }
        }

        private void SellItemExecuted()
        {
            // Gold is added and the character saved only after the item is successfully removed,
            // so a failed removal pays nothing.
            var success = m_character.RemoveItem(Item);
            if (success)
            {
                AquireGold(m_cost);
                SaveCharacter();
            }
            else
            {
                ViewSignals.ShowDialog.Dispatch(new OkDialogViewModel("Error", "There was a problem letting go of your item!", null));
            }
        }

        private void SaveCharacter()
        {
            var icm = Provider.Get<ICharacterManager>();
            icm.SaveCharacter(m_character, null);
        }

        /// <summary>
        /// If the character has no item named "Gold", a new coin item is created with GPV 1 and QTY
        /// equal to the sale amount and added through AquireItems. Otherwise the existing item's
        /// QTY is modified by the amount and ItemsAquired is dispatched for it.
        /// </summary>
        private void AquireGold(int cost)
        {
            var goldItem =
                m_character.Items.FirstOrDefault(t => t.Name == "Gold");
            if (goldItem == null)
            {
                goldItem = new AdventureObject {Name = "Gold"};
                goldItem.SetAttribute("GPV", 1f);
                goldItem.SetAttribute("COIN", true);
                goldItem.SetAttribute("QTY", (float)cost);
                m_character.AquireItems(new List<AdventureObject> {goldItem});
            }
            else
            {
                goldItem.ModifyAttribute("QTY", (float)cost);
                var args = new List<AdventureObject> {goldItem};
                CharacterSignals.ItemsAquired.Dispatch(m_character, args);
            }
        }

        private void DropItem()
        {
            if (m_character.HasItem(Item.Name))
            {
                var vm = new YesNoDialogViewModel("Drop Item",
                                                  "Are you sure you want to drop this item?",
                                                  DropItemExecuted,
                                                  () => { });

                ViewSignals.ShowDialog.Dispatch(vm);
            }
        }

        /// <summary>
        /// Saves without checking the result of RemoveItem.
        /// </summary>
        private void DropItemExecuted()
        {
            m_character.RemoveItem(Item);
            SaveCharacter();
        }

        private void MoveToVault()
        {
            // Any item the vault couldn't take is reported with a vault-full dialog.
            var result = m_character.Vault.TransferItemFromCharacter(Item);

            if (result.NotAcquiredItems.Any())
            {
                ViewSignals.ShowDialog.Dispatch(new OkDialogViewModel("Vault Full",
                                                                      "Your Vault is Full.  Please go and sell or discard some stuff.",
                                                                      null));
            }
        }

        private void EquipItem()
        {
            // The name check runs first, so Equip is attempted only while the character still
            // holds the item. Either a failed check or a failed equip shows the slots-full dialog.
            if (m_character.HasItem(Item.Name) && m_character.Equip(Item))
            {
                IsEquipped = true;
                SaveCharacter();
            }
            else
            {
                ViewSignals.ShowDialog.Dispatch(new OkDialogViewModel("Slots Full",
                                                                      "Equipment slots for this item are full.  Un-Equip items in order to equip other items.",
                                                                      null));
            }
        }

        private void UnEquipItem()
        {
            bool unequipResult = m_character.UnEquip(Item);
            if (unequipResult)
            {
                IsEquipped = false;
                SaveCharacter();
            }
            else
            {
                // Slots to free are current size minus (max size minus the item's slots), plus
                // one. For example, current 10, max 10 and item slots 2 gives 10 − 8 + 1 = 3.
                int slotsNeeded =
                    (int)
                    (m_character.GetAttributeValueOrZero("INVCURRSIZE") -
                     (m_character.GetAttributeValueOrZero("INVMAXSIZE") -
                      Item.GetAttributeValueOrZero("INVSLOTS"))) + 1;

                // Adds the plural "s" only when more than one slot is needed.
                var slotSText = slotsNeeded > 1 ? "s" : string.Empty;

                string message = string.Format("You do not have enough inventory space to un-equip item. Free up {0} inventory slot{1} to unequip item.", slotsNeeded, slotSText);

                var vm = new OkDialogViewModel("Inventory Full",
                                               message,
                                               () => { });
                ViewSignals.ShowDialog.Dispatch(vm);
            }

        }
    }
}
