/*
 * Drives the adventure lobby by keeping one observable list of adventure tiles built from three
 * sources: locally saved preview adventures, shared adventures listed from cloud storage, and
 * store adventures. Signal handlers keep that list, the selected character and the in-progress
 * flags up to date. The constructor seeds the previews and starts the asynchronous shared listing.
 * It then merges the store list at once, or when the store signals that it has loaded.
 * UpdateInProgressAdventures recomputes which tile is in progress from the saved characters and
 * may switch the selected character. Clicking a tile selects it and then either opens its details
 * view or runs that view's play command.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Assets.Scripts.Interfaces;
using Assets.ViewModels.AdventureRunner;
using Assets.ViewModels.CharacterCreation;
using AzureStorageClient.VersionManagement;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.CloudDataManagement;
using NortaTec.Adventures.Data.CloudDataManagement.Models;
using NortaTec.Adventures.Data.DataPersistance;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Signals;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using NortaTec.Adventures.Systems.User.Interfaces;
using NortaTec.Core.ErrorHandling;
using NortaTec.Core.Services;
using UnityEngine;

namespace Assets.ViewModels
{
    /// <summary>
    /// Navigation container for the lobby. GoForward hides the hamburger menu, and NavigatedTo
    /// shows it again unless a tile is zoomed in.
    /// </summary>
    public class ChooseAdventureViewModel : AbstactNavigationContainer
    {
        private readonly IStoreManager m_storeManager;        
        private CatalogItemModel m_featuredAdventure;
        public bool GDCIsOnline = true;
        private bool _isInZoomedInMode;
        /// <summary>
        /// Looked up again on every LoadSharedAdventures call, so a login refreshes it.
        /// </summary>
        private SharedAdventuresManager m_sharedAdventuresManager;

        private OutOfAdventureCharacterDetailsViewModel m_characterDetailsViewModel;

        public ChooseAdventureViewModel()
        {
            ProfileTimer.Mark("ChooseAdventureViewModel.Constructor - Start");

            // User is read before any handler can run, because LoadCurrentSelectedCharacter writes
            // User.CurrentCharacterGuid.
            User = Provider.Get<IUserSystem>().CurrentUserProfile;

            NortaTec.Adventures.Data.AdventureSignals.UserSignals.UserLoggedIn.AddListener(UserLoggedInHandler);
            NortaTec.Adventures.Data.AdventureSignals.UserSignals.SelectedCharacterChanged.AddListener(LoadCurrentSelectedCharacter);
            NortaTec.Adventures.Data.AdventureSignals.UserSignals.AllCharactersReset.AddListener((t) => // Reset Completed. Attempt to Load a Character.
            {
                ReloadCurrentCharacter();          
            });

            NortaTec.Adventures.Data.AdventureSignals.CharacterSignals.AdventurePointsSpent.AddListener(AdventurePointsSpentHandler);
            AdventureSignals.AdventureImported.AddListener(AdventureImportedHandler);
            AdventureSignals.AdventurePaused.AddListener(AdventurePausedHandler);
            AdventureSignals.AdventureAbandoned.AddListener(AdventureAbandonedHandler);
            NavigationSignals.AbandonPausedAdventure.AddListener(AbandonPausedAdventure);
            HeartbeatSignals.HeartbeatOnlineUpdated.AddListener(HeartbeatOnlineUpdatedHandler);

            m_storeManager = Provider.Get<IStoreManager>();

            // IsDoingInitialLoad stays true until StoreLoadedHandler finishes. IsOnline starts
            // true and is later overwritten by the store's online state and by heartbeat updates.
            IsDoingInitialLoad = true;
            IsOnline = true;

            // An empty string means no adventure is in progress. GotoDetails and the in-progress
            // flags test for empty, not null.
            InProgressAdventureId = string.Empty;

            var previewAdventures = Provider.Get<IDataPersistanceSystem>().LoadPreviewAdventures();

            // Previews fill the list first. Every tile gets the same selection, play and zoom
            // callbacks, so tile actions route back into this view model.
            AdventureCatalogs = new ObservableCollection<SmartAdventureTemplate>(previewAdventures.Select(t =>
                new SmartAdventureTemplate(BuildPreviewCatalogItemModel(t),
                    OnAdventureCatalogClicked,
                    OnAdventureCatalogPlayClicked,
                    ZoomIn,
                    ZoomOut)));

            // Shared adventures arrive later and are appended after whatever the list holds then.
            LoadSharedAdventures();

            // If the store is already loaded the merge runs now; otherwise it waits for
            // StoreLoaded. Either way, store tiles are inserted at the front, ahead of previews
            // and shared tiles.
            if (m_storeManager.IsStoreLoaded)
            {
                StoreLoadedHandler();
            }
            else
            {
                StoreSignals.StoreLoaded.AddListener(StoreLoadedHandler);
            }

            ProfileTimer.Mark("ChooseAdventureViewModel.Constructor - Complete");

            // Reports arrival at the lobby with the current UTC time under the key MainLobby.
            NavigationSignals.ScreenNavigation.Dispatch(new Dictionary<string, object>
            {
                { "MainLobby", DateTime.UtcNow }
            });
        }

        /// <summary>
        /// Appends the shared adventures of the storage account that are not listed yet. Without a
        /// shared adventures manager, or when the listing fails, the list stays as it is.
        /// </summary>
        private void LoadSharedAdventures()
        {
            m_sharedAdventuresManager = Provider.Get<SharedAdventuresManager>();
            if (m_sharedAdventuresManager == null)
            {
                return;
            }

            // The answer arrives on a worker thread; the list is bound to the view, so it is
            // changed on the main thread.
            m_sharedAdventuresManager.ListPlayerAdventures(response =>
            {
                if (response.Status != AzureStorageClient.Shared.CallBackResult.Success || response.Result == null)
                {
                    Debug.Log("Shared adventures not listed: " + response.Status + " " + response.Exception);
                    return;
                }

                Provider.Get<NortaTec.Core.Threading.Interfaces.ITaskManager>().StartOnMain(() =>
                {
                    foreach (var index in response.Result)
                    {
                        // Duplicates are matched by StoreItemId among shared tiles only. A repeat
                        // call, such as after login, adds just the new entries, and a preview or
                        // store tile with the same id does not block a shared one.
                        if (!AdventureCatalogs.Any(t => t.Data.IsShared && t.Data.StoreItemId == index.Id))
                        {
                            AdventureCatalogs.Add(new SmartAdventureTemplate(
                                BuildSharedCatalogItemModel(index),
                                OnAdventureCatalogClicked,
                                OnAdventureCatalogPlayClicked,
                                ZoomIn,
                                ZoomOut));
                        }
                    }
                });
            });
        }

        private void HeartbeatOnlineUpdatedHandler(bool isOnline)
        {
            IsOnline = isOnline;
        }

        /// <summary>
        /// Reconciles preview tiles with the previews saved on disk: new previews are appended,
        /// matched tiles stay as they are, and preview tiles with no saved counterpart are removed.
        /// For example, with tiles A and B and saved previews B and C, C is added, B is kept, and A
        /// is removed. Store and shared tiles are never touched, because only IsPreview tiles enter
        /// the working copy.
        /// </summary>
        private void AdventureImportedHandler()
        {
            var localAdventures = Provider.Get<IDataPersistanceSystem>().LoadPreviewAdventures();
            // A separate list, so that matched tiles can be struck from it while AdventureCatalogs
            // is being added to.
            var existing = AdventureCatalogs.Where(t => t.Data.IsPreview).ToList();

            foreach (var preview in localAdventures)
            {
                var existingItem = existing.FirstOrDefault(t=>t.Data.StoreItemId == preview.Id);

                if (existingItem == null)
                {
                    AdventureCatalogs.Add(new SmartAdventureTemplate(
                        BuildPreviewCatalogItemModel(preview),
                        OnAdventureCatalogClicked,
                        OnAdventureCatalogPlayClicked,
                        ZoomIn,
                        ZoomOut));
                }
                else
                {
                    existing.Remove(existingItem);
                }              
            }

            foreach (var i in existing)
            {
                AdventureCatalogs.Remove(i);
            }
        }

        /// <summary>
        /// Re-reads the profile after a login and lists shared adventures again for it.
        /// </summary>
        private void UserLoggedInHandler(bool autoLogin)
        {
            ProfileTimer.Mark("ChooseAdventureViewModel.UserLoggedInHandler");
            User = Provider.Get<IUserSystem>().CurrentUserProfile;

            if (User.CurrentCharacterGuid == Guid.Empty)
            {
                User.CurrentCharacterGuid = Guid.Empty;
            }

            LoadSharedAdventures();
        }

        /// <summary>
        /// Plays the page-turn sound even when nothing is selected, then opens the details view for
        /// the selected tile.
        /// </summary>
        public void GotoDetails()
        {
            Debug.Log("GotoDetails: " + SelectedAdventure);
            NortaTec.Adventures.Data.AdventureSignals.SoundSignals.PlaySoundEffect.Dispatch("Page_Turn");

            if (SelectedAdventure != null)
            {
                // True only when a different adventure is in progress. With InProgressAdventureId
                // X, selecting X gives false and selecting Y gives true; with an empty id it is
                // always false.
                var hasInProgressAdventure = !string.IsNullOrEmpty(InProgressAdventureId) && InProgressAdventureId != SelectedAdventure.Data.StoreItemId;
                var detailsViewModel = new Assets.ViewModels.ChooseAdventure.AdventureDetailsViewModel(SelectedAdventure.Data, this, SelectedCharacter, SelectedAdventure.Data.IsInProgress, hasInProgressAdventure);
                GoForward(detailsViewModel);
            }
        }

        /// <summary>
        /// Builds the same details view model as GotoDetails but never navigates to it. It only
        /// executes that view model's play command, so playing goes through the details logic
        /// without showing the details view.
        /// </summary>
        public void GotoPlay()
        {
            if (SelectedAdventure != null)
            {
                var hasInProgressAdventure = !string.IsNullOrEmpty(InProgressAdventureId) && InProgressAdventureId != SelectedAdventure.Data.StoreItemId;
                var detailsViewModel = new Assets.ViewModels.ChooseAdventure.AdventureDetailsViewModel(SelectedAdventure.Data, this, SelectedCharacter, SelectedAdventure.Data.IsInProgress, hasInProgressAdventure);
                detailsViewModel.PlayCommand.Execute();
            }
        }

        public void ShowCharacterSelect()
        {
            NavigationSignals.ChooseExistingCharacter.Dispatch();
        }

        public void ShowSetting()
        {
            // The settings view replaces the top-level view model. Its back action dispatches this
            // same instance again, so the lobby comes back with its state as it was left.
            NavigationSignals.SetTopLevelViewModel.Dispatch(new Assets.ViewModels.Settings.SettingsViewModel("Back to Lobby", () => { NavigationSignals.SetTopLevelViewModel.Dispatch(this); }));
        }

        public void ShowTrophyRoom()
        {
            GoForward(new TrophyRoomViewModel(null, null, this));
        }

        public void ShowStore()
        {
        }    

        /// <summary>
        /// Set by the click handlers and cleared by NavigatedTo. Before a new selection is stored,
        /// the previous one's IsSelected is reset.
        /// </summary>
        public SelectableViewModel<CatalogItemModel> SelectedAdventure { get; set; }

        /// <summary>
        /// Store item id of the one adventure tracked as in progress, or empty. It is recomputed by
        /// UpdateInProgressAdventures.
        /// </summary>
        private string InProgressAdventureId { get; set; }

        public ObservableCollection<SmartAdventureTemplate> AdventureCatalogs { get; set; }
        
        public CatalogItemModel FeaturedAdventure
        {
            get
            {
                return m_featuredAdventure;
            }
            set
            {
                m_featuredAdventure = value;
            }
        }

        /// <summary>
        /// Local previews are marked owned, free and preview, and they keep the full Adventure
        /// object. IsPreview is how AdventureImportedHandler and StoreLoadedHandler tell them apart
        /// from store tiles.
        /// </summary>
        private CatalogItemModel BuildPreviewCatalogItemModel(Adventure adventure)
        {
            return new CatalogItemModel
            {
                CoverImage = adventure.CoverImage,
                CoverImagePath = adventure.CoverImage,
                TitleImage = adventure.TitleImage,
                Title = adventure.Name,
                Description = adventure.Description,
                Author = adventure.Author,
                AdditionalInfo = adventure.AdditionalInfo,
                StoreItemId = adventure.Id,
                IpId = adventure.IpId,
                CurrencyPrimaryCost = 0,
                PlayerOwned = true,
                IsPreview = true,
                Adventure = adventure,
                IsInProgress = false
            };
        }

        /// <summary>
        /// Shared entries are owned and free but not previews. IsShared together with StoreItemId
        /// is the key that LoadSharedAdventures deduplicates on, and the index object is kept on
        /// the model.
        /// </summary>
        private CatalogItemModel BuildSharedCatalogItemModel(PlayerAdventureIndex adventureIndex)
        {
            Debug.Log("CoverImage: " + adventureIndex.CoverImage);

            return new CatalogItemModel
            {
                CoverImage = adventureIndex.CoverImage,
                CoverImagePath = adventureIndex.CoverImage,
                TitleImage = adventureIndex.TitleImage,
                Title = adventureIndex.Name,
                Description = adventureIndex.Description,
                Author = adventureIndex.Author,
                AdditionalInfo = adventureIndex.AdditionalInfo,
                StoreItemId = adventureIndex.Id,
                IpId = adventureIndex.IpId,
                CurrencyPrimaryCost = 0,
                PlayerOwned = true,
                IsPreview = false,
                IsInProgress = false,
                IsShared = true,
                PlayerAdventureIndex = adventureIndex
            };
        }

        public UserProfile User { get; set; }

        private void StoreLoadedHandler()
        {
            ProfileTimer.Mark("ChooseAdventureViewModel.StoreLoadedHandler - Start");

            IsOnline = m_storeManager.IsStoreOnline;
        
            // Iterating in reverse while inserting at index 0 keeps the store's own order at the
            // top. For store items S1, S2 and S3, the inserts go S3, then S2, then S1, giving S1,
            // S2, S3 ahead of the existing tiles.
            foreach (var i in m_storeManager.Adventures.Reverse())
            {
                // Any non-preview tile with the same id, shared tiles included, is updated in
                // place rather than duplicated. A preview tile with the same id therefore stays as
                // a separate tile.
                var adventureTemplate = AdventureCatalogs.FirstOrDefault(t => t.Data.StoreItemId == i.StoreItemId && !t.Data.IsPreview);

                if (adventureTemplate == null)
                {
                    AdventureCatalogs.Insert(0, new SmartAdventureTemplate(
                        i,
                        OnAdventureCatalogClicked,
                        OnAdventureCatalogPlayClicked,
                        ZoomIn,
                        ZoomOut));
                }
                else
                {
                    adventureTemplate.UpdateData(i);
                }
            }

            // The featured adventure is whatever now sits first in the list (none when it is empty).
            FeaturedAdventure = AdventureCatalogs.FirstOrDefault()?.Data;

            // Runs after the merge so that newly added store tiles also get their in-progress
            // flag.
            UpdateInProgressAdventures();

            // This is the only place the initial-load flag is cleared.
            IsDoingInitialLoad = false;

            PlayLobbyMusic();

            ProfileTimer.Mark("ChooseAdventureViewModel.StoreLoadedHandler - Complete");
        }

        /// <summary>
        /// Takes the first character with a non-empty in-progress store id as the owner of the
        /// in-progress adventure, so only one id is tracked even if several characters have one.
        /// Every tile is then flagged by comparing its StoreItemId with that id, which clears all
        /// flags when no such character exists.
        /// </summary>
        private void UpdateInProgressAdventures()
        {
            if (AdventureCatalogs != null)
            {
                var inProgressCharacter = Provider.Get<ICharacterManager>().Characters.FirstOrDefault(t => !string.IsNullOrEmpty(t.InProgressAdventureStoreId));

                InProgressAdventureId = inProgressCharacter != null ? inProgressCharacter.InProgressAdventureStoreId : string.Empty;

                foreach (var adventure in AdventureCatalogs)
                {
                    adventure.Data.IsInProgress = !string.IsNullOrEmpty(InProgressAdventureId) && InProgressAdventureId == adventure.Data.StoreItemId;
                }

                // If the in-progress character is not the selected one, it becomes selected.
                // LoadCurrentSelectedCharacter calls back into this method, but by then the guids
                // match, so the recursion stops after one level.
                if (!string.IsNullOrEmpty(InProgressAdventureId) && inProgressCharacter != null) //auto load the in progress for current character
                {
                    if (SelectedCharacter == null || (SelectedCharacter.Guid != inProgressCharacter.Guid))
                    {
                        LoadCurrentSelectedCharacter(inProgressCharacter.Guid);
                    }
                }
            }
        }

        /// <summary>
        /// Selects whatever tile is currently first, the same position FeaturedAdventure was taken
        /// from, and opens its details.
        /// </summary>
        public void OnFeaturedAdventureClicked()
        {
            if (SelectedAdventure != null)
            {
                SelectedAdventure.IsSelected = false;
            }
            SelectedAdventure = AdventureCatalogs.FirstOrDefault();
            if (SelectedAdventure != null)
            {
                SelectedAdventure.IsSelected = true;
            }
            GotoDetails();
        }

        private void OnAdventureCatalogClicked(SelectableViewModel<CatalogItemModel> selectable)
        {
            Debug.Log("OnAdventureCatalogClicked: " + selectable);
            if (SelectedAdventure != null)
            {
                SelectedAdventure.IsSelected = false;
            }
            SelectedAdventure = selectable;
            if (SelectedAdventure != null)
            {
                SelectedAdventure.IsSelected = true;
            }
            GotoDetails();
        }

        /// <summary>
        /// Performs the same selection swap as a tile click, but goes straight to GotoPlay.
        /// </summary>
        private void OnAdventureCatalogPlayClicked(SelectableViewModel<CatalogItemModel> selectable)
        {
            if (SelectedAdventure != null)
            {
                SelectedAdventure.IsSelected = false;
            }
            SelectedAdventure = selectable;
            if (SelectedAdventure != null)
            {
                SelectedAdventure.IsSelected = true;
            }
            GotoPlay();
        }

        /// <summary>
        /// The abandon signal must carry the in-progress id and guid before they are cleared;
        /// clearing first would send an empty id. The character is then saved so the cleared id
        /// persists, and the flags are recomputed.
        /// </summary>
        private void AbandonPausedAdventure()
        {
            AdventureSignals.AbandonPausedAdventure.Dispatch(SelectedCharacter.InProgressAdventureStoreId, SelectedCharacter.Guid.ToString());

            SelectedCharacter.InProgressAdventureStoreId = string.Empty;
            InProgressAdventureId = string.Empty;
            Provider.Get<ICharacterManager>().SaveCharacter(SelectedCharacter);

            UpdateInProgressAdventures();
        }

        private void AdventurePausedHandler(IAdventureContext context)
        {
            UpdateInProgressAdventures();
        }

        /// <summary>
        /// Clears and saves the selected character's in-progress id. InProgressAdventureId itself
        /// is left for UpdateInProgressAdventures to recompute from the saved characters.
        /// </summary>
        private void AdventureAbandonedHandler(IAdventureContext context)
        {
            SelectedCharacter.InProgressAdventureStoreId = string.Empty;
            Provider.Get<ICharacterManager>().SaveCharacter(SelectedCharacter);

            UpdateInProgressAdventures();
        }

        /// <summary>
        /// With a guid, selects the matching character (null if none matches), shows its LVL
        /// attribute as the level text, saves the user profile and refreshes the flags. With
        /// Guid.Empty, it clears the selection and points the profile at the first character
        /// without selecting that character here.
        /// </summary>
        private void LoadCurrentSelectedCharacter(Guid selectedCharacterGuid)
        {
            if (selectedCharacterGuid != Guid.Empty)
            {
                SelectedCharacter =
                    Provider.Get<ICharacterManager>()
                    .Characters
                    .FirstOrDefault(t => t.Guid == selectedCharacterGuid);

                // Formats the level as plain text; for example, an LVL of 3 gives the text 3.
                SelectedCharacterLevel = SelectedCharacter != null ? string.Format("{0}", SelectedCharacter.GetAttributeValueOrZero("LVL")) : string.Empty;

                Provider.Get<IUserSystem>().SaveUserProfile();
                UpdateInProgressAdventures();
            }
            else
            {
                SelectedCharacter = null;
                SelectedCharacterLevel = string.Empty;

                var firstActiveCharacter = Provider.Get<ICharacterManager>().Characters.FirstOrDefault();

                if (firstActiveCharacter != null)
                {
                    User.CurrentCharacterGuid = firstActiveCharacter.Guid;
                }
            }
        }

        private void ReloadCurrentCharacter()
        {
            // Prefers the character already selected and falls back to the profile's current
            // character guid. A reset or a points change therefore reloads the same character.
            LoadCurrentSelectedCharacter(SelectedCharacter != null? SelectedCharacter.Guid : Provider.Get<IUserSystem>().CurrentUserProfile.CurrentCharacterGuid);
        }

        private void AdventurePointsSpentHandler(Character character)
        {
            // Only a change to the selected character triggers a reload.
            if (character.Guid == SelectedCharacter.Guid)
            {
                ReloadCurrentCharacter();
            }
        }

        public Character SelectedCharacter { get; set; }
        public string SelectedCharacterLevel { get; set; }

        /// <summary>
        /// Clears the selection on every return. The flags are recomputed before the character is
        /// reloaded, so a character with an adventure in progress becomes the one
        /// ReloadCurrentCharacter loads.
        /// </summary>
        public override void NavigatedTo()
        {
            ProfileTimer.Mark("ChooseAdventureViewModel.NavigatedTo");

            // The hamburger menu stays hidden while zoomed in; the parameterless ZoomOut shows it
            // again.
            if (!IsInZoomedInMode)
            {
                Provider.Get<HamburgerMenuViewModel>().isVisible = true;
            }

            base.NavigatedTo();
            SelectedAdventure = null;

            UpdateInProgressAdventures();
            ReloadCurrentCharacter();
        }

        public override void NavigatedAway()
        {
            base.NavigatedAway();
        }

        public override void GoForward(object viewModel)
        {
            // Every forward navigation hides the hamburger menu, and NavigatedTo restores it.
            Provider.Get<HamburgerMenuViewModel>().isVisible = false;
            base.GoForward(viewModel);
        }

        public string CurrentTickets {
            get {
                // Empty text when no user profile is loaded; CurrentFreeTrials below behaves the
                // same way.
                return User != null ? User.CurrentCurrencyPrimary.ToString() : string.Empty;
            }
        }

        public string CurrentFreeTrials {
            get {
                return User != null ? User.CurrentCurrencySecondary.ToString() : string.Empty;
            }
        }

        public bool IsDoingInitialLoad { get; set; }
        public bool IsOnline { get; set; }

        public bool IsInZoomedInMode
        {
            get {
                return _isInZoomedInMode;
            }
            set {
                _isInZoomedInMode = value;
                Debug.Log("_isInZoomedInMode=" + _isInZoomedInMode);
            }
        }

        /// <summary>
        /// Set by ZoomIn to the zoomed tile and its list position. The index is -1 if that tile is
        /// not in the list.
        /// </summary>
        public SmartAdventureTemplate InitialZoomedTemplate { get; set; }
        public int InitialZoomedTemplateIndex { get; set; }

        /// <summary>
        /// Tiles call this when a click zooms them in. Every tile, the clicked one included, then
        /// gets ZoomIn(false), which marks it zoomed without calling back, so this method does not
        /// recurse.
        /// </summary>
        public void ZoomIn(SmartAdventureTemplate selectable)
        {
            Debug.Log("ChooseAdventureViewMode:ZoomIn:SmartAdventureTemplate: " + selectable);
            IsInZoomedInMode = true;
            InitialZoomedTemplate = selectable;
            InitialZoomedTemplateIndex = AdventureCatalogs.IndexOf(selectable);

            foreach (var c in AdventureCatalogs)
            {
                c.ZoomIn(false);
            }
        }

        /// <summary>
        /// Full exit from zoom: restarts the lobby music, shows the hamburger menu and unzooms all
        /// tiles without callbacks.
        /// </summary>
        public void ZoomOut()
        {
            PlayLobbyMusic();

            IsInZoomedInMode = false;
            Provider.Get<HamburgerMenuViewModel>().isVisible = true;

            foreach (var c in AdventureCatalogs)
            {
                c.ZoomOut(false);
            }
        }

        /// <summary>
        /// Tiles receive this overload as their zoom-out callback, since only it matches
        /// Action&lt;SmartAdventureTemplate&gt;. Unlike the parameterless overload, it leaves the
        /// music and the menu unchanged.
        /// </summary>
        public void ZoomOut(SmartAdventureTemplate selectable)
        {
            IsInZoomedInMode = false;
            foreach (var c in AdventureCatalogs)
            {
                c.ZoomOut(false);
            }
        }

        private void PlayLobbyMusic()
        {
            // Dispatches a fixed music cue name. It is called after the store loads and on the
            // parameterless ZoomOut.
            NortaTec.Adventures.Data.AdventureSignals.SoundSignals.PlayMusic.Dispatch("Music_Switch_AMB_CC_YogSothoth1_4m");
        }
    }
}
