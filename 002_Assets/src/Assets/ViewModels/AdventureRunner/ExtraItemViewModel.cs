/*
 * View model for an extra item whose only command, Drop, asks for confirmation and, on yes,
 * dispatches DiscardExtraItem with the item; choosing no does nothing. Removing the item is left
 * to whatever handles that signal.
 */
using Assets.Signals;
using Assets.ViewModels.Dialogs;
using NortaTec.Adventures.Data.AdventureModels;
using SimpleBind.EventBinding;

namespace Assets.ViewModels.AdventureRunner
{
    public class ExtraItemViewModel : BaseItemViewModel
    {
        public ExtraItemViewModel(AdventureObject item)
        {
            InitializeItem(item);
            CommandList.Add(new Command("Drop", DiscardItem));
        }

        #region Private Methods

        private void DiscardItem()
        {
            YesNoDialogViewModel dialog = new YesNoDialogViewModel("Discard Item", "Are you sure you want to discard this item?", DropItemExecuted, () => { });
            ViewSignals.ShowDialog.Dispatch(dialog);
        }

        private void DropItemExecuted()
        {
            ViewSignals.DiscardExtraItem.Dispatch(Item);
        }
        #endregion
    }
}
