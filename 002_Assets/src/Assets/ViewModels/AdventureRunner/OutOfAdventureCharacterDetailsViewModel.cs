/*
 * Character details screen outside an adventure, built on the shared character details base.
 * Initialize stores the character, the navigation parent and a play callback, and returns the
 * instance so it can be chained. It sets a header whose back action saves the character and
 * navigates back, and records a timestamped screen-navigation entry. The inventory and attribute
 * screens replace the top-level view model and receive a callback that puts this view model back.
 * Deletion asks for confirmation and, when it succeeds, clears the selected character and returns
 * to character selection.
 */
using System;
using System.Collections.Generic;
using Assets.Signals;
using Assets.ViewModels.Dialogs;
using Assets.ViewModels.ExistingCharacters;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureSignals;
using NortaTec.Adventures.Data.DataPersistance;
using NortaTec.Adventures.Signals;
using NortaTec.Core.Services;
using NortaTec.Core.Threading;
using UnityEngine;
using Assets.ViewModels.Interfaces;
using SimpleBind.EventBinding;

namespace Assets.ViewModels.AdventureRunner
{
    public class OutOfAdventureCharacterDetailsViewModel : CharacterDetailsViewModel
    {
        /// <summary>
        /// Not read anywhere in this class.
        /// </summary>
        private AvailableCharacterViewModel availableCharaterViewModel;
        
        public OutOfAdventureCharacterDetailsViewModel()
        {
        }

        /// <summary>
        /// The action supplied to Initialize and run by Play.
        /// </summary>
        private System.Action PlayAction;

        private INavigationContainer m_parent {get; set;}

        private Character m_character {get;set;}

        /// <summary>
        /// Initialize must be called before Play, ViewAchievements or the header are used, because
        /// all of them depend on what it stores.
        /// </summary>
        public OutOfAdventureCharacterDetailsViewModel Initialize(Character character, INavigationContainer parent, System.Action playAction)
        {
            m_character = character;
            m_parent = parent;
            InitializeCharacter(character);
            PlayAction = playAction;
            Header = new Common.CommonHeaderViewModel
            {
                Title = character.Name + " Information",
                BackCommand = new SimpleBind.EventBinding.Command("Return to Adventure",
                    () =>
                    {
                        // Saves with no completion callback, so navigation back happens at once
                        // and doesn't wait for the save to finish.
                        Provider.Get<ICharacterManager>().SaveCharacter(character, null);
                        parent.GoBack();
                    })
            };

            // Each screen opened here sends a one-entry dictionary keyed by the screen name,
            // holding the current UTC time.
            var analyticsEventData = new Dictionary<string, object>
            {
                {"OutAdventureCharacterDetail", DateTime.UtcNow}
            };
            NavigationSignals.ScreenNavigation.Dispatch(analyticsEventData);

            return this;
        }

        public void Play()
        {
            PlayAction();
        }

        protected override EquippedItemViewModel BuildEquippedItemViewMode(AdventureObject item)
        {
            return new EquippedItemViewModel(Character, item, true);
        }

        /// <summary>
        /// The inventory view model gets a callback that makes this view model top-level again,
        /// which is how the inventory screen returns here.
        /// </summary>
        public void ShowInventory()
        {
            var inv = new OutOfAdventureCharacterInventoryViewModel().Initialize(Character, 
                () =>
                {
                    NavigationSignals.SetTopLevelViewModel.Dispatch(this);
                });
            NavigationSignals.SetTopLevelViewModel.Dispatch(inv);

            var analyticsEventData = new Dictionary<string, object>
            {
                {"OutAdventureCharacterInventory", DateTime.UtcNow}
            };
            NavigationSignals.ScreenNavigation.Dispatch(analyticsEventData);
        }

        /// <summary>
        /// Attribute spending uses the same swap-and-return pattern as ShowInventory, with a
        /// callback that restores this view model.
        /// </summary>
        public void ShowUpgradeAttributes()
        {
            var attributes = new SpendCharacterAdventurePointsViewModel(Character, () =>
            {
                NavigationSignals.SetTopLevelViewModel.Dispatch(this);
            });
            NavigationSignals.SetTopLevelViewModel.Dispatch(attributes);

            var analyticsEventData = new Dictionary<string, object>
            {
                {"OutAdventureCharacterUpgradeAttribute", DateTime.UtcNow}
            };
            NavigationSignals.ScreenNavigation.Dispatch(analyticsEventData);
        }

        /// <summary>
        /// The "No" answer is an empty action, so declining closes the dialog and changes nothing.
        /// </summary>
        public void Delete()
        {
            var vm = new YesNoDialogViewModel("Delete Character",
                                              "Are you sure you want to permanently delete this character?  This action cannot be reversed!",
                                              DeleteExecuted,
                                              () => { });

            ViewSignals.ShowDialog.Dispatch(vm);
        }

        /// <summary>
        /// Deletion finishes asynchronously. Only a successful result clears the selection, using
        /// Guid.Empty, and goes to character selection, while a failure leaves the screen as it is.
        /// </summary>
        private void DeleteExecuted()
        {
        
            Provider.Get<ICharacterManager>().DeleteCharacter(Character, result =>
            {
                if (result.Success)
                {
                    UserSignals.SelectedCharacterChanged.Dispatch(Guid.Empty);
                    NavigationSignals.ChooseExistingCharacter.Dispatch();
                }
            });
        }

		/// <summary>
		/// Unlike the inventory and attribute screens, achievements are pushed through the
		/// navigation parent instead of replacing the top-level view model.
		/// </summary>
		public void ViewAchievements()
		{
			m_parent.GoForward(new TrophyRoomViewModel(m_character, m_parent));
		}
    }
}
