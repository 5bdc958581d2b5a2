/*
 * View model for one item in a character's inventory whose command list follows its equipped
 * state. Items with the EQUIP attribute show Equip and Drop while unequipped, and Unequip plus an
 * empty placeholder while equipped; other items only ever show Drop. The IsEquipped setter
 * rebuilds the list only when the value changes, and Refresh re-reads the EQUIPD flag so changes
 * made elsewhere update the buttons.
 */
using Assets.Signals;
using Assets.ViewModels.Dialogs;
using NortaTec.Adventures.Data.AdventureModels;
using SimpleBind.EventBinding;

namespace Assets.ViewModels.AdventureRunner
{
    public class InventoryItemViewModel : BaseItemViewModel
    {
        #region Instance Variables
        private bool m_isEquipped;
        private readonly Character m_character;
        private readonly Command m_emptyCmd = new Command(string.Empty, null);
        /// <summary>
        /// Commands are built once and re-added, so the same instances appear each time the list is
        /// rebuilt.
        /// </summary>
        private readonly Command m_equipCmd;
        private readonly Command m_unequipCmd;
        private readonly Command m_dropCmd;
        #endregion

        public InventoryItemViewModel(Character character, AdventureObject item)
        {
            InitializeItem(item);
            m_character = character;
            m_equipCmd = new Command("Equip", EquipItem);
            m_unequipCmd = new Command("Unequip", UnEquipItem);
            m_dropCmd = new Command("Drop", DropItem);

            IsEquipable = item.HasAttribute("EQUIP");
            // Goes through the setter: with EQUIPD true it already builds the equipped list and
            // the call below rebuilds it; the Clear in UpdateEquipCommands keeps buttons from
            // being added twice.
            IsEquipped = item.IsAttributeFlagTrue("EQUIPD");

            if (IsEquipable)
            {
                UpdateEquipCommands();
            }
            else
            {
                // UpdateEquipCommands ignores items that are not equipable, so this list never
                // changes afterwards.
                CommandList.Add(m_dropCmd);
            }
        }

        public bool IsEquipable { get; private set; }

        public bool IsEquipped
        {
            get
            {
                return m_isEquipped;
            }
            private set
            {
                //this could be triggered by the EquipItem/UnEquipItem methods
                //or by a refresh command becoming visible
                if (m_isEquipped != value)
                {
                    //reset the IsEquipped flag
                    m_isEquipped = value;
                    //update the visible buttons
                    UpdateEquipCommands();
                }
            }
        }

        public override void Refresh()
        {
            base.Refresh();
            // Setting an unchanged value does nothing, so Refresh rebuilds the buttons only when
            // the flag differs.
            IsEquipped = Item.IsAttributeFlagTrue("EQUIPD");
        }

        private void UpdateEquipCommands()
        {
            if (IsEquipable)
            {
                //if the item is equipped show the unequip command
                if (IsEquipped)
                {
                    CommandList.Clear();
                    CommandList.Add(m_unequipCmd);
                    //add an empty so when buttons are shown they are not the full width
                    CommandList.Add(m_emptyCmd);
                }
                else
                {
                    //if the item is not equipped show equip & drop
                    CommandList.Clear();
                    CommandList.Add(m_equipCmd);
                    CommandList.Add(m_dropCmd);
                }
            }
        }

        private void DropItem()
        {
            YesNoDialogViewModel dialog = new YesNoDialogViewModel("Drop Item", "Are you sure you want to drop this item?", DropItemExecuted, () => { });
            ViewSignals.ShowDialog.Dispatch(dialog);
        }

        private void DropItemExecuted()
        {
            // Only removes the item from the character; this view model's commands are left as
            // they are.
            m_character.RemoveItem(Item);
        }

        private void UnEquipItem()
        {
            if (m_character.UnEquip(Item))
            {
                if (IsEquipped)
                {
                    IsEquipped = false;
                }
            }
            else
            {
                // Same slot formula as for equipped items: current 10, max 10 and an item of 2
                // slots give 3 slots to free.
                int count = (int)(m_character.GetAttributeValueOrZero("INVCURRSIZE") - (m_character.GetAttributeValueOrZero("INVMAXSIZE") - Item.GetAttributeValueOrZero("INVSLOTS"))) + 1;

                // Plural suffix: a count of 1 gives "slot", anything larger gives "slots".
                string multi = count > 1 ? "s" : string.Empty;

                string message =
                    string.Format("You do not have enough inventory space to un-equip item. Free up {0} inventory slot{1} to unequip item.",
                        count, multi);

                OkDialogViewModel dialog = new OkDialogViewModel("Inventory Full"
                    , message
                    , () => { });

                ViewSignals.ShowDialog.Dispatch(dialog);
            }
        }

        private void EquipItem()
        {
            // The name check runs first and short-circuits Equip; if either fails, the same Slots
            // Full dialog is shown.
            if (m_character.HasItem(Item.Name) && m_character.Equip(Item))
            {
                if (!IsEquipped)
                {
                    IsEquipped = true;
                }
            }
            else
            {
                OkDialogViewModel dialog = new OkDialogViewModel("Slots Full"
                    , "Equipment slots for this item are full.  Un-Equip items in order to equip other items."
                    , null);
                ViewSignals.ShowDialog.Dispatch(dialog);
            }
        }
    }
}
