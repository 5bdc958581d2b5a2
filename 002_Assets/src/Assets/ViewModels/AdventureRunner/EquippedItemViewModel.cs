/*
 * View model for an item a character has equipped, offering a single Unequip command. When the
 * character has no BaseCharacter and a non-empty InProgressAdventureStoreId, the command only
 * shows a dialog saying items cannot be changed during an adventure. Otherwise it tries to
 * unequip, optionally saving the character, and on failure tells the user how many inventory slots
 * to free.
 */
using Assets.Signals;
using Assets.ViewModels.Dialogs;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.DataPersistance;
using SimpleBind.EventBinding;

namespace Assets.ViewModels.AdventureRunner
{
    public class EquippedItemViewModel : BaseItemViewModel
    {
        #region Instance Variables
        private readonly Character m_character;
        private readonly bool m_saveOnUnEquip;
        #endregion

        public EquippedItemViewModel(Character character, AdventureObject item, bool saveOnUnEquip)
        {
            m_saveOnUnEquip = saveOnUnEquip;
            InitializeItem(item);
            m_character = character;
            Item = item;
            Name = item.Name;

            // Decided once at construction; later changes to the character do not swap the
            // command.
            if (character.BaseCharacter == null && !string.IsNullOrEmpty(m_character.InProgressAdventureStoreId))
            {
                CommandList.Add(new Command("Unequip", NotifyOfPausedAdventure));
            }
            else
            {
                CommandList.Add(new Command("Unequip", UnEquipItem));
            }
        }

        public bool IsEquipable { get; private set; }
        public bool IsEquipped { get; private set; }

        #region Private Methods
        private void NotifyOfPausedAdventure()
        {
            OkDialogViewModel dialog = new OkDialogViewModel("Character In Adventure"
            , string.Format("{0}'s items cannot be modified on this page while in an adventure.", m_character.Name)
            , () => { });

            ViewSignals.ShowDialog.Dispatch(dialog);
        }
        private void UnEquipItem()
        {
            if (m_character.UnEquip(Item))
            {
                IsEquipped = false;

                // Saves only after a successful unequip, and only if the constructor asked for it.
                if (m_saveOnUnEquip)
                {
                    NortaTec.Core.Services.Provider.Get<ICharacterManager>().SaveCharacter(m_character, null);
                }
            }
            else
            {
                // Slots to free = current size - (max size - item slots) + 1; e.g. current 10, max
                // 10 and an item of 2 slots give 10 - 8 + 1 = 3.
                int count = (int)(m_character.GetAttributeValueOrZero("INVCURRSIZE") - (m_character.GetAttributeValueOrZero("INVMAXSIZE") - Item.GetAttributeValueOrZero("INVSLOTS"))) + 1;
                string message = "You do not have enough inventory space to un-equip item. Free up 1 inventory slot to unequip item.";

                if (count > 1)
                {
                    message = string.Format("You do not have enough inventory space to un-equip item. Free up {0} inventory slots to unequip item.", count);
                }
               
                OkDialogViewModel dialog = new OkDialogViewModel("Inventory Full"
                    , message
                    , () => { });

                ViewSignals.ShowDialog.Dispatch(dialog);
            }
        }
        #endregion
    }
}
