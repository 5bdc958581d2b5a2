/*
 * Confirm dialog for spending free trials on one run of an adventure. The constructor fixes the
 * title, a prompt naming the adventure and, when a profile exists, the current trial count, plus
 * the cost as text. Play spends the cost through the store manager; success dispatches a spend
 * signal and runs the supplied play action, failure shows an error dialog, and both raise Close.
 * Cancel only raises Close, spending nothing.
 */
using System;
using Assets.ViewModels.Dialogs;
using Assets.ViewModels.Interfaces;
using Assets.Signals;
using NortaTec.Core.Threading;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureSignals;
using NortaTec.Adventures.Signals;
using NortaTec.Adventures.Systems.User.Interfaces;
using NortaTec.Core.Services;
using NortaTec.Core.Signals;
using Assets.Scripts.Interfaces;

namespace Assets.ViewModels.ChooseAdventure
{
    public class PlayAdventureWithHeartsViewModel : IDialogViewModel
    {
        private readonly CatalogItemModel m_catalogItemModel;
        private Character m_currentCharacter;
        readonly Action m_playAdventure;
        private bool m_playAlreadySelected;
        
        public PlayAdventureWithHeartsViewModel(CatalogItemModel CatalogItemModel, Character character, Action playAdventure)
        {
            m_catalogItemModel = CatalogItemModel;
            m_currentCharacter = character;
            m_playAdventure = playAdventure;
            Title = "Use Trials";
            var userProfile = Provider.Get<IUserSystem>().CurrentUserProfile;
            // Without a profile the prompt leaves out the count rather than failing on the null.
            Text = userProfile != null
                ? "Investigate " + m_catalogItemModel.Title + " using one of your remaining " +
                  userProfile.CurrentCurrencySecondary + " free trials?"
                : "Investigate " + m_catalogItemModel.Title + " using one of your remaining free trials?";
            // Example: a cost of 1 shows "1".
            CurrencySecondaryCount = string.Format("{0}", m_catalogItemModel.SinglePlayCurrencySecondaryCost);
        }

        public string Title { get; private set; }

        public string Text { get; private set; }

        public string CurrencySecondaryCount { get; private set; }

        public event EventHandler Close;

        public void Play()
        {
            // Only allow the player to attempt to play the game once.
            if(m_playAlreadySelected)
            {
                return;
            }

            // Set before the asynchronous spend and never cleared, so repeated taps, even after a
            // failed spend, do nothing on this instance.
            m_playAlreadySelected = true;
            Provider.Get<IStoreManager>().SubtractUserCurrencySecondary(m_catalogItemModel.SinglePlayCurrencySecondaryCost, result =>
            {
                if (result.Success)
                {
                    StoreSignals.SpentCurrencySecondaryToPlayAdventure.Dispatch(m_catalogItemModel.StoreItemId, m_catalogItemModel.SinglePlayCurrencySecondaryCost);
                    // Runs before Close is raised, so the play step starts while this dialog is
                    // still open.
                    m_playAdventure();
                }
                else
                {
                    ViewSignals.ShowDialog.Dispatch(new OkDialogViewModel("Unable to Redeem FreePlay", result.ErrorMessage, null));
                }
                OnClose();
            });
        }

        public void Cancel()
        {
            OnClose();
        }

        private void OnClose()
        {
            // With no subscribers, closing does nothing.
            if (Close != null)
            {
                Close(this, EventArgs.Empty);
            }
        }
    }
}
