/*
 * Item entry in a character's vault, offering two actions. "To Inventory" moves the item to the
 * character and shows a dialog if any of it couldn't be taken. "Discard" asks for confirmation
 * first and removes the item from the vault only after the player answers yes.
 */
using Assets.Signals;
using Assets.ViewModels.Dialogs;
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.DataPersistance;
using NortaTec.Core.Services;
using NortaTec.Core.Threading;
using SimpleBind.EventBinding;
using System.Linq;

namespace Assets.ViewModels.AdventureRunner
{
    public class OutOfAdventureVaultItemViewModel : BaseItemViewModel
    {
        private readonly Character m_character;

        public OutOfAdventureVaultItemViewModel(Character character, AdventureObject item)
        {
            InitializeItem(item);

            m_character = character;

            CommandList.Add(new Command("To Inventory", MoveToInventory));
            CommandList.Add(new Command("Discard", DiscardItem));
        }

        /// <summary>
        /// The move is attempted right away. A non-empty NotAcquiredItems means the inventory
        /// didn't accept everything, and only that case shows the "Full!" dialog.
        /// </summary>
        private void MoveToInventory()
        {
            var result = m_character.Vault.TransferItemToCharacter(Item);

            if (result.NotAcquiredItems.Any())
            {
                ViewSignals.ShowDialog.Dispatch(new OkDialogViewModel("Full!",
                                                                      "Unable to move all items to inventory.",
                                                                      null));
            }
        }

        private void DiscardItem()
        {
            // The "No" answer is an empty action, so only "Yes" reaches DiscardItemExecuted.
            var vm = new YesNoDialogViewModel("Discard Item",
                                              "Are you sure you want to discard this item?",
                                              DiscardItemExecuted,
                                              () => { });

            ViewSignals.ShowDialog.Dispatch(vm);
        }

        private void DiscardItemExecuted()
        {
            m_character.Vault.DiscardFromValut(Item);
        }
    }
}
