/*
 * A pop-up view model for when a character has more new items than free inventory space. It lists
 * the character's carried items, leaving out any with a TREAS or COIN attribute, next to the
 * pending extra items. It listens for drops, discards and equips to keep both lists and the size
 * counters current. When the character has room for every pending item, it has the character
 * acquire them, dispatches CompleteFullInventoryManagement and passes the result to the caller's
 * callback. The three listeners added in the constructor are removed only in PickupRemainingItems,
 * and only once its space check passes.
 */
namespace Assets.ViewModels.AdventureRunner
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using NortaTec.Adventures.Data.AdventureEvents;
    using NortaTec.Adventures.Data.AdventureModels;
    using NortaTec.Adventures.Data.AdventureSignals;
    using Assets.ViewModels.Common;
    using Assets.Signals;
    using Assets.ViewModels.Dialogs;

    public class CharacterManageFullInventoryViewModel
    {
        /// <summary>
        /// Listeners are registered before InitializeCharacter builds the lists, so a signal that
        /// fires at any time afterwards updates the model. The header's back command does not
        /// simply close the view; it runs the same pickup path, so leaving is refused while space
        /// is short.
        /// </summary>
        public CharacterManageFullInventoryViewModel(
            Character character,
            IEnumerable<AdventureObject> extraItems,
            Action<CharacterManageFullInventoryViewModel, AcquireItemsResult> callbackMethod)
        {
            CharacterSignals.ItemDropped.AddListener(OnItemDropped);
            ViewSignals.DiscardExtraItem.AddListener(RemoveExtraItem);
            CharacterSignals.EquippedItemsUpdated.AddListener(this.OnItemEquipped);
            this.m_callbackMethod = callbackMethod;
            // ToList makes a private list, so discards remove items from this copy and not from
            // the caller's sequence.
            this.m_extraItemsToAcquire = extraItems.ToList();

            this.InitializeCharacter(character);

            this.Name = character.Name;
            this.Kindred = character.Race.Name;
            this.Type = character.Type.Name;
            // A character with no LVL attribute shows level "0".
            this.Level = character.GetAttributeValueOrZero("LVL").ToString();
            this.Header = new CommonHeaderViewModel()
            {
                Title = this.Character.Name + " Information",
                BackCommand = new SimpleBind.EventBinding.Command("Pick up remaining items", this.PickupRemainingItems)
            };
        }

        public CommonHeaderViewModel Header { get; protected set; }

        public string ImagePath { get; private set; }

        public Character Character { get; private set; }

        public int CurrentInventorySize { get; private set; }

        public int MaxInventorySize { get; private set; }

        public int CurrentExtraItemsSize { get; private set; }

        public ObservableCollection<InventoryItemViewModel> Inventory { get; private set; }

        public ObservableCollection<ExtraItemViewModel> ExtraItemsToAcquire { get; private set; }

        /// <summary>
        /// Backing list for the pending items; BuildInventory recreates ExtraItemsToAcquire from
        /// it, so removals must happen here too or a rebuild would bring them back.
        /// </summary>
        private readonly IList<AdventureObject> m_extraItemsToAcquire;
        private readonly Action<CharacterManageFullInventoryViewModel, AcquireItemsResult> m_callbackMethod;

        public string Name { get; private set; }

        public string Kindred { get; private set; }

        public string Type { get; private set; }

        public string Level { get; private set; }

        private void OnItemEquipped(Character character, AdventureObject item)
        {
            this.BuildInventory();
        }

        /// <summary>
        /// Removes the discarded item from both the backing list and the displayed rows, matching
        /// rows by item reference.
        /// </summary>
        private void RemoveExtraItem(AdventureObject extraItem)
        {
            this.m_extraItemsToAcquire.Remove(extraItem);
            var vm = ExtraItemsToAcquire.FirstOrDefault(t => t.Item == extraItem);
            if (vm != null)
            {
                ExtraItemsToAcquire.Remove(vm);
                CurrentExtraItemsSize = m_extraItemsToAcquire.Count;
            }
            else
            {
                // No displayed row matched the item, so every list is rebuilt from the character
                // and the backing list.
                BuildInventory();
            }

            // Discarding the last pending item finishes the screen automatically. With nothing
            // left to acquire, the space check passes whenever the current size does not exceed
            // the maximum.
            if(ExtraItemsToAcquire.Count == 0)
            {
                this.PickupRemainingItems();
            }
        }

        /// <summary>
        /// Rows are matched by item reference. On a match, both size counters are reread from the
        /// character's attributes instead of adjusted locally.
        /// </summary>
        private void OnItemDropped(Character character, AdventureObject item)
        {
            var invVm = Inventory.FirstOrDefault(t => t.Item == item);
            if(invVm != null)
            {
                Inventory.Remove(invVm);
                this.CurrentInventorySize = (int)Character.GetAttributeValueOrZero("INVCURRSIZE");
                this.MaxInventorySize = (int)Character.GetAttributeValueOrZero("INVMAXSIZE");
            }
            else
            {
                BuildInventory();
            }
        }

        /// <summary>
        /// Free space is INVMAXSIZE minus INVCURRSIZE. For example, max 10, current 8 and 3 pending
        /// gives 2 &lt; 3, so the dialog is shown and nothing is acquired. With 2 pending, the
        /// pickup proceeds.
        /// </summary>
        private void PickupRemainingItems()
        {
            var maxInvSize = Character.GetAttributeValueOrZero("INVMAXSIZE");
            var currentInvSize = Character.GetAttributeValueOrZero("INVCURRSIZE");
            if (maxInvSize - currentInvSize < ExtraItemsToAcquire.Count)
            {
                var dialog = new OkDialogViewModel(
                    "Inventory full", 
                    "You do not have enough inventory space. Please drop existing carried items or discard new items.",
                    () => { });
                ViewSignals.ShowDialog.Dispatch(dialog);
                return;
            }

            // The listeners are removed only after the check passes, so a refused pickup leaves
            // the view model still reacting to drops, discards and equips.
            CharacterSignals.ItemDropped.RemoveListener(OnItemDropped);
            ViewSignals.DiscardExtraItem.RemoveListener(RemoveExtraItem);
            CharacterSignals.EquippedItemsUpdated.RemoveListener(OnItemEquipped);

            // The item list is taken from the displayed rows, not from m_extraItemsToAcquire.
            var itemsToAcquire = this.Character.AquireItems(
                this.ExtraItemsToAcquire.Select(e => e.Item).ToList());
            // The completion signal is dispatched before the callback receives the acquisition
            // result.
            CharacterSignals.CompleteFullInventoryManagement.Dispatch(this);
            this.m_callbackMethod(this, itemsToAcquire);
        }

        protected void InitializeCharacter(Character character)
        {
            this.Character = character;
            this.ImagePath = this.Character.ImagePath;
            BuildInventory();
        }

        /// <summary>
        /// Each call replaces both collections with new instances and rereads the size attributes.
        /// Anything bound to the old collections has to pick up the new ones. When Character is
        /// null, the collections are left null.
        /// </summary>
        private void BuildInventory()
        {
            System.Console.Write("BuildInventory");
            this.ClearInventory();
            if (this.Character != null)
            {
                this.CurrentInventorySize = (int)this.Character.GetAttributeValueOrZero("INVCURRSIZE");
                this.MaxInventorySize = (int)this.Character.GetAttributeValueOrZero("INVMAXSIZE");
                this.ExtraItemsToAcquire = new ObservableCollection<ExtraItemViewModel>();
                this.Inventory = new ObservableCollection<InventoryItemViewModel>();
                // With no carried items the inventory is empty, and the pending items are still
                // listed.
                if (this.Character.Items != null)
                {
                    foreach (var item in this.Character.Items)
                    {
                        // Items with a TREAS or COIN attribute never get an inventory row.
                        if (item.HasAttribute("TREAS") || item.HasAttribute("COIN"))
                            continue;

                        this.Inventory.Add(new InventoryItemViewModel(this.Character, item));
                    }
                }

                foreach (var extraItem in this.m_extraItemsToAcquire)
                {
                    this.ExtraItemsToAcquire.Add(new ExtraItemViewModel(extraItem));
                }

                // The count comes from the backing list.
                this.CurrentExtraItemsSize = m_extraItemsToAcquire.Count;
            }
        }

        private void ClearInventory()
        {
            if (this.Inventory != null)
            {
                this.Inventory = null;
            }

            if (this.ExtraItemsToAcquire != null)
            {
                this.ExtraItemsToAcquire = null;
            }
        }
    }
}
