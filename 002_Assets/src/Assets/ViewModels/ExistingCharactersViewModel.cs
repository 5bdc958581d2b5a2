/*
 * Lists the user's saved characters for choosing one, either from the main menu or on the way into
 * a specific catalog adventure. ExistingCharactersViewModel builds one AvailableCharacterViewModel
 * per character from ICharacterManager. It rebuilds the list when all characters load, and adds or
 * removes entries as characters are created or deleted. Selecting an entry marks only that entry
 * as selected and pushes its details view onto the navigation parent. Each entry mirrors its
 * character's stats as strings, refreshes on attribute and reinitialise events, and starts,
 * continues, retells or deletes through navigation and view signals; Cleanup detaches it from
 * those events.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Assets.Scripts.Models;
using Assets.ViewModels.CharacterCreation;
using Assets.ViewModels.Common;
using Assets.ViewModels.Dialogs;
using Assets.ViewModels.ExistingCharacters;
using Assets.ViewModels.Interfaces;
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureSignals;
using NortaTec.Adventures.Data.DataPersistance;
using NortaTec.Adventures.Signals;
using NortaTec.Adventures.Systems.User.Interfaces;
using NortaTec.Core.Extentions;
using NortaTec.Core.Services;
using NortaTec.Core.Signals;
using SimpleBind.EventBinding;
using System;
using Assets.Scripts;
using Assets.Scripts.Interfaces;
using Assets.Scripts.Signals;
using Assets.Signals;
using Assets.ViewModels.AdventureRunner;
using NortaTec.Adventures.Systems.Templatization.Interfaces;
using UnityEngine;

namespace Assets.ViewModels
{
    public class ExistingCharactersViewModel : AbstactNavigationContainer
    {
        private readonly ICharacterManager m_characterManager;
        /// <summary>
        /// Set and cleared only by OnCharacterSelected.
        /// </summary>
        private Character m_selectedCharacter;
        private readonly INavigationContainer m_parent;

        public CatalogItemModel AdventureCatalog { get; private set; }

        // Cooldown data storage
        public CooldownData CooldownData;

        public INavigationContainer Parent { get; private set; }

        public CommonHeaderViewModel Header { get; private set; }

        public ObservableCollection<AvailableCharacterViewModel> AvailableCharacters { get; private set; }

        public string IpId { get; private set; }
        public string StoreItemId { get; private set; }
        public bool IsContinuing { get; private set; }

        /// <summary>
        /// Consturctor for normal version, end of game.
        /// </summary>
        public ExistingCharactersViewModel()
        {
            m_characterManager = Provider.Get<ICharacterManager>();
            // With no outer container, this list is its own navigation parent, so details views
            // are pushed onto it.
            m_parent = this;

            this.Header = new CommonHeaderViewModel
            {
                Title = "Choose your Character",
                BackCommand = new Command("Back to Main Menu", () =>
                {
                    // Back goes to the main menu rather than popping a navigation stack.
                    NavigationSignals.SetTopLevelView.Dispatch((int) TopLevelViews.MainMenu); }
                )
            };

            NortaTec.Adventures.Data.AdventureSignals.CharacterSignals.AllCharactersLoaded.AddListener(AllCharactersLoadedHandler);
            NortaTec.Adventures.Data.AdventureSignals.CharacterSignals.CharacterCreated.AddListener(CharacterCreatedHandler);
            NortaTec.Adventures.Data.AdventureSignals.CharacterSignals.CharacterDeleted.AddListener(CharacterDeletedHandler);

        }

        /// <summary>
        /// Constructor for ads/ipos adventure version. This version contains catalog information that
        /// should be passed along for specialized starting of new story.
        /// </summary>
        public ExistingCharactersViewModel(INavigationContainer parent, CatalogItemModel catalog, bool isContinuing)
        {
            m_characterManager = Provider.Get<ICharacterManager>();
            // catalog may be null, and IpId, StoreItemId and AdventureCatalog then stay null.
            IpId = catalog?.IpId;
            StoreItemId = catalog?.StoreItemId;
            IsContinuing = isContinuing;
            m_parent = parent;
            AdventureCatalog = catalog;

            Header = new CommonHeaderViewModel
            {
                Title = "Choose your Character",
                BackCommand = new Command("Back to Adventure Details", parent.GoBack)
            };

            NortaTec.Adventures.Data.AdventureSignals.CharacterSignals.AllCharactersLoaded.AddListener(AllCharactersLoadedHandler);
            NortaTec.Adventures.Data.AdventureSignals.CharacterSignals.CharacterCreated.AddListener(CharacterCreatedHandler);
            NortaTec.Adventures.Data.AdventureSignals.CharacterSignals.CharacterDeleted.AddListener(CharacterDeletedHandler);
        }

        /// <summary>
        /// The first visit builds the list. Later visits keep the entries and only refresh their
        /// stats, so selection flags and created details views are kept.
        /// </summary>
        public override void NavigatedTo()
        {
            if (AvailableCharacters == null)
            {
               RefreshAllCharacters();
            }
            else
            {
                foreach (var availableCharacter in AvailableCharacters)
                {
                    availableCharacter.UpdateStats();
                }
            }

        }

        public void CreateCharacter()
        {
            NavigationSignals.SetTopLevelView.Dispatch((int) TopLevelViews.CharacterCreation); }

        /// <summary>
        /// Old entries are cleaned up before the list is replaced, so they stop listening to their
        /// characters and dispose any details view they opened. Every new entry gets this list's
        /// catalog and IsContinuing.
        /// </summary>
        public void RefreshAllCharacters()
        {
            if (AvailableCharacters != null)
            {
                foreach (var availableCharacter in AvailableCharacters)
                {
                    availableCharacter.Cleanup();
                }
            }
            
            AvailableCharacters = new ObservableCollection<AvailableCharacterViewModel>(m_characterManager.Characters.Select(t=> new AvailableCharacterViewModel(t, OnCharacterSelected, AdventureCatalog, IsContinuing)));
        }
        #region Signal Handlers

        private void AllCharactersLoadedHandler()
        {
            RefreshAllCharacters();
        }

        private void CharacterCreatedHandler(Character character)
        {
            // Built like the entries from RefreshAllCharacters, with this list's catalog and
            // IsContinuing, so it can start this list's adventure.
            AvailableCharacters.Add(new AvailableCharacterViewModel(character, OnCharacterSelected, AdventureCatalog, IsContinuing));
        }

        private void CharacterDeletedHandler(Character character)
        {
            // Entries are matched by reference to the deleted Character.
            var deletedEntry = AvailableCharacters.FirstOrDefault(t => t.Data == character);

            if (deletedEntry != null)
            {
                AvailableCharacters.Remove(deletedEntry);
                deletedEntry.Cleanup();
            }
            
            //reset the characterId to none
            NortaTec.Adventures.Data.AdventureSignals.UserSignals.SelectedCharacterChanged.Dispatch(Guid.Empty);
        }
        #endregion

        /// <summary>
        /// The selection is cleared on every entry first, so at most one stays selected, and null
        /// only clears the selected character. A non-null selectable must be an
        /// AvailableCharacterViewModel, because it is cast to one to call ShowDetails.
        /// </summary>
        private void OnCharacterSelected(SelectableViewModel<Character> selectable)
        {
            foreach(var character in AvailableCharacters)
            {
                character.IsSelected = false;
            }

            if (selectable != null)
            {
                selectable.IsSelected = true;
                m_selectedCharacter = selectable.Data;
                ((AvailableCharacterViewModel) selectable).ShowDetails(m_parent);
            }
            else
            {
                m_selectedCharacter = null;
            }
        }

        public override void NavigatedAway()
        {
        }
    }

    /// <summary>
    /// One row in the list, wrapping a Character as Data. Both constructors subscribe to the
    /// character's AttributeModified event and the ReInitialized signal, so Cleanup must run when
    /// the row is dropped.
    /// </summary>
    public class AvailableCharacterViewModel : SelectableViewModel<Character>
    {
        public CatalogItemModel AdventureCatalog { get; private set; }

        public string IpId { get; private set; }

        public string SubTitle { get; private set; }

        public string StartButtonText { get; private set; }

        public string StoreItemId { get; private set; }

        public bool CanContinue { get; private set; }

        public bool IsContinuing { get; private set; }

        // Cooldown data storage
        public CooldownData CooldownData;

        
        private CooldownManager CoolDownManager;

        public string Name { get; private set; }
        public string Occupation { get; private set; }
        public string Equipment { get; private set; }

        public string Athl { get; private set; }
        public string Int { get; private set; }
        public string App { get; private set; }
        public string Sanity { get; private set; }
        public string Health { get; private set; }
        public string DamageValueMin { get; private set; }
        public string DamageValueMax { get; private set; }

        /// <summary>
        /// Fetches the cooldown manager from Provider and keeps the cooldown data it syncs for this
        /// character's Guid.
        /// </summary>
        private void SyncCoolDownData(Guid CharacterGuiD)
        {
            CoolDownManager = Provider.Get<ICooldownManager>() as CooldownManager;

            CooldownData = CoolDownManager.SyncCooldownData(CharacterGuiD);
        }

        /// <summary>
        /// Used without a catalog, so starting an adventure returns to the main menu with this
        /// character selected.
        /// </summary>
        public AvailableCharacterViewModel(Character data, Action<SelectableViewModel<Character>> onSelectedAction) : base(data, onSelectedAction)
        {
            Data.AttributeModified += AttributeModifiedHandler;
            NortaTec.Adventures.Data.AdventureSignals.CharacterSignals.ReInitialized.AddListener(CharacterReInitializedHandler);

            UpdateStats();

            StartButtonText = "Choose A New Adventure";

            SyncCoolDownData(data.Guid);
        }

        /// <summary>
        /// catalog may be null, which gives the same start behaviour as the other constructor.
        /// </summary>
        public AvailableCharacterViewModel(Character data, Action<SelectableViewModel<Character>> onSelectedAction, CatalogItemModel catalog, bool isContinuing) : base(data, onSelectedAction)
        {
            AdventureCatalog = catalog;
            IpId = catalog?.IpId;
            StoreItemId = catalog?.StoreItemId;
            IsContinuing = isContinuing;


            Data.AttributeModified += AttributeModifiedHandler;
            NortaTec.Adventures.Data.AdventureSignals.CharacterSignals.ReInitialized.AddListener(CharacterReInitializedHandler);

            UpdateStats();

            StartButtonText = "Choose A New Adventure";

            SyncCoolDownData(data.Guid);
        }

        /// <summary>
        /// Undoes the subscriptions made in the constructor, and disposes the details view model if
        /// ShowDetails created one.
        /// </summary>
        public void Cleanup()
        {
            if (Data != null)
            {
                Data.AttributeModified -= AttributeModifiedHandler;
                NortaTec.Adventures.Data.AdventureSignals.CharacterSignals.ReInitialized.RemoveListener(CharacterReInitializedHandler);
            }

            if (m_detailsViewModel != null)
            {
                m_detailsViewModel.Dispose();
            }
        }

        #region Signal Handlers

        private void AttributeModifiedHandler(object sender, AttributeModifiedEventArgs e)
        {
            UpdateStats();
        }

        /// <summary>
        /// The signal fires for any character, so only a reinitialisation of this row's own
        /// character refreshes it.
        /// </summary>
        private void CharacterReInitializedHandler(Character character)
        {
            if (character == Data)
            {
                UpdateStats();
            }
        }

        #endregion

        /// <summary>
        /// Runs from the constructors, AttributeModified, ReInitialized and NavigatedTo.
        /// CanContinue is true only when the character has a non-empty in-progress adventure store
        /// id. Missing attributes display as 0.
        /// </summary>
        public void UpdateStats()
        {
            CanContinue = !string.IsNullOrEmpty(Data.InProgressAdventureStoreId);
            Name = Data.Name;
            Occupation = string.Format("Occupation: {0}", Data.Type.Name);
            Equipment = string.Format("Equipment: {0}", Data.Type.FullDescription);
            
            Athl = Data.GetAttributeValueOrZero("ATHL").ToString();
            Int = Data.GetAttributeValueOrZero("INT").ToString();
            App = Data.GetAttributeValueOrZero("APP").ToString();
            Sanity = Data.GetAttributeValueOrZero("SANITY").ToString();
            Health = Data.GetAttributeValueOrZero("HEALTH").ToString();
            DamageValueMin = Data.GetAttributeValueOrZero("DAMAGEVALUEMIN").ToString();
            DamageValueMax = Data.GetAttributeValueOrZero("DAMAGEVALUEMAX").ToString();
        }

        public void StartNewAdventure()
        {
            // Records this character in the user profile before any of the start paths.
            SetCurrentCharacterSelection();
            // Without a catalog (the top-level list) the lobby is shown with this character
            // selected. Preview catalogs start from the catalog's
            // own adventure with the manager's instance of this character, matched by Guid. Other
            // catalogs start by IpId and StoreItemId.
            if (AdventureCatalog == null)
            {
                NortaTec.Adventures.Data.AdventureSignals.UserSignals.SelectedCharacterChanged.Dispatch(Data.Guid);
                NavigationSignals.SetTopLevelView.Dispatch((int) TopLevelViews.MainMenu);
            }
            else if (AdventureCatalog.IsPreview)
            {
                // The manager's instance is looked up by Guid, and if none matches, null is
                // dispatched as the character.
                var character = Provider.Get<ICharacterManager>().Characters.FirstOrDefault(t => t.Guid == Data.Guid);
                NavigationSignals.StartNewAdventureAttempt.Dispatch(AdventureCatalog.Adventure, character);
            }
            else
            {
                NavigationSignals.StartNewAdventureAttemptByIpAndId.Dispatch(IpId, StoreItemId, Data);
            }
        }

        /// <summary>
        /// Continues by the templatization manager's current IpId and the character's in-progress
        /// store id, not by this row's catalog.
        /// </summary>
        public void ContinueLastAdventure()
        {
            SetCurrentCharacterSelection();
            var currentIpId = Provider.Get<ITemplatizationManager>().CurrentIpId;
            NavigationSignals.ContinueLastAdventureAttemptByIpAndId.Dispatch(currentIpId, Data.InProgressAdventureStoreId, Data);
        }

        public void SpendCharacterAdventurePoints()
        {
            // The spend screen returns to the main menu when it is done.
            var viewModel = new SpendCharacterAdventurePointsViewModel(Data, () =>
                {
                    NavigationSignals.SetTopLevelView.Dispatch((int) TopLevelViews.MainMenu);
                });
            NavigationSignals.SetTopLevelViewModel.Dispatch(viewModel);
        }

        /// <summary>
        /// The bards' retelling of this character's finished run of the listed adventure; its back
        /// button returns to the heroes. Only catalogs that carry their adventure can be retold.
        /// </summary>
        public void ShowRetelling()
        {
            // Needs both a catalog and its Adventure; otherwise the call does nothing.
            if (AdventureCatalog != null && AdventureCatalog.Adventure != null)
            {
                NavigationSignals.SetTopLevelViewModel.Dispatch(new BardsRetelling.BardsRetellingViewModel(AdventureCatalog.Adventure, Data));
            }
        }

        private OutOfAdventureCharacterDetailsViewModel m_detailsViewModel;

        /// <summary>
        /// The details view model is created once per row and reused on later calls, so the parent
        /// given to Initialize is the one from the first call. GoForward always uses the current
        /// parent, and the start action runs StartNewAdventure.
        /// </summary>
        public void ShowDetails(INavigationContainer parent)
        {
            if (m_detailsViewModel == null)
            {
                m_detailsViewModel = new OutOfAdventureCharacterDetailsViewModel();
                m_detailsViewModel.Initialize(Data, parent, () =>
                {
                    this.StartNewAdventure();
                });
            }

            parent.GoForward(m_detailsViewModel);
        }

        public void Delete()
        {
            // Yes asks ICharacterManager to delete the character; No does nothing.
            var deleteViewModel = new YesNoDialogViewModel("Delete Character", "Are you sure you want to permanently delete this character?  This action cannot be reversed!",
                () => { Provider.Get<ICharacterManager>().DeleteCharacter(Data); },
                () => { });

            ViewSignals.ShowDialog.Dispatch(deleteViewModel);
        }

        /// <summary>
        /// Without a current user profile nothing is recorded, and the calling start or continue
        /// still goes ahead.
        /// </summary>
        private void SetCurrentCharacterSelection()
        {
            var userProfile = Provider.Get<IUserSystem>().CurrentUserProfile;
            if (userProfile != null)
            {
                userProfile.CurrentCharacterGuid = Data.Guid;
            }
        }
    } 
}
