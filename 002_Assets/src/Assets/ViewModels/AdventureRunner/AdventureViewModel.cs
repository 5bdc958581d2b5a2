/*
 * Drives the adventure screen by listening to navigation, adventure, combat and inventory signals
 * and swapping the object exposed as CurrentRoomViewModel, while EditorViewModel is shown or
 * hidden alongside it. An overlay screen (party details, inventory, trophies, attribute upgrades,
 * combat or full-inventory management) pushes the screen it covers onto m_viewModelStack, and its
 * hide or complete signal pops that screen back. When an adventure starts or resumes, the helper
 * view models are reset and initialized with the new context, and the first room is shown through
 * NavigatedToRoom. Interaction events become overlays on the room view model through a table of
 * builders keyed by event type.
 */
using System;
using System.Collections.Generic;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureSignals;
using Assets.Signals;
using Assets.ViewModels.Dialogs;

using NortaTec.Adventures.Signals;
using NortaTec.Adventures.Settings;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using NortaTec.Adventures.Systems.Combat.Interfaces;
using NortaTec.Adventures.Systems.Combat;
using NortaTec.Adventures.Systems.Achievements;
using NortaTec.Adventures.Systems.User.Interfaces;
using NortaTec.Core.Services;
using UnityEngine;
using System.Linq;
using UnityEngine.UI;
using Assets.Converters;

namespace Assets.ViewModels.AdventureRunner
{
    public partial class AdventureViewModel
    {
        readonly IAdventureRunnerSystem m_adventureSystem;
        /// <summary>
        /// Holds the screens covered by overlays: each view or begin handler pushes the visible
        /// screen here, and its hide or complete handler pops it back, so pushes and pops must stay
        /// paired.
        /// </summary>
        readonly Stack<object> m_viewModelStack = new Stack<object>();
        /// <summary>
        /// Builders for interaction overlays are looked up by the exact runtime type of the current
        /// event, so a subclass of a registered event type finds no entry.
        /// </summary>
        readonly Dictionary<Type, Func<IAdventureContext, object>> m_userInteractionHandlers = new Dictionary<Type, Func<IAdventureContext, object>>();

        /// <summary>
        /// The context of the running adventure; the room and interaction handlers ignore signals
        /// that carry any other context.
        /// </summary>
        IAdventureContext m_currentAdventure;

        AdventureRoomViewModel m_roomViewModel;

        InAdventureCharacterDetailsViewModel m_characterDetailsViewModel;
        InAdventureCharacterInventoryViewModel m_characterInventoryViewModel;
        TrophyRoomViewModel m_trophyRoomViewModel;
        ModifyAttributesViewModel m_modifyAttributesViewModel;

        UserSettings m_userSettings;
        AdventureEditorViewModel m_adventureEditorViewModel;

        public object CurrentRoomViewModel { get; private set; }
        public object EditorViewModel { get; private set; }

        public AdventureViewModel()
        {
            m_adventureSystem = Provider.Get<IAdventureRunnerSystem>();

            m_userInteractionHandlers.Add(typeof(SavingRollEvent), BuildSavingRollViewModel);
            m_userInteractionHandlers.Add(typeof(GenerateItemsEvent), BuildGenerateItemViewModel);

            // This runs before any adventure has started, so m_currentAdventure is still null and
            // no editor view model is built yet.
            UpdateUserSettings();

            NavigationSignals.StartNewAdventureAttempt.AddListener(StartNewAdventure);
            NavigationSignals.ContinueLastAdventureAttempt.AddListener(ContinueLastAdventure);

            AdventureSignals.AdventureStarted.AddListener(CurrentAdventureStartedHandler);
            AdventureSignals.AdventureResumed.AddListener(CurrentAdventureStartedHandler);
            // Completion, abandonment and pausing all share one handler, which only disposes the
            // room view model.
            AdventureSignals.AdventureComplete.AddListener(CurrentAdventureCompleteHandler);
            AdventureSignals.AdventureAbandoned.AddListener(CurrentAdventureCompleteHandler);
            AdventureSignals.AdventurePaused.AddListener(CurrentAdventureCompleteHandler);
            AdventureSignals.CurrentRoomChanged.AddListener(CurrentRoomChangedHandler);

            AdventureSignals.RequestUserInteraction.AddListener(RequestUserInteractionHandler);
            AdventureSignals.UserInteractionComplete.AddListener(UserInteractionCompleteHandler);

            AdventureSignals.ViewPartyInformation.AddListener(ViewPartyInformationHandler);
            AdventureSignals.HidePartyInformation.AddListener(HidePartyInformationHandler);

            AdventureSignals.ViewInventory.AddListener(ViewInventoryHandler);
            AdventureSignals.HideInventory.AddListener(HideInventoryHandler);

            AdventureSignals.ViewAchievement.AddListener(ViewAchievementHandler);
            AdventureSignals.HideAchievement.AddListener(HideAchievementHandler);

            AdventureSignals.ViewUpgradeAttributes.AddListener(ViewUpgradeAttributesHandler);
            AdventureSignals.HideUpgradeAttributes.AddListener(HideUpgradeAttributesHandler);

            CombatSignals.BeginCombat.AddListener(BeginCombatHandler);
            CombatSignals.CombatComplete.AddListener(CombatCompleteHandler);

            CharacterSignals.ItemsDoNotFit.AddListener(ItemsDoNotFitInventoryHandler);

            Provider.Get<HamburgerMenuViewModel>().isVisible = true;
        }

        void ItemsDoNotFitInventoryHandler(Character character, AcquireItemsResult extraItems, Action<AcquireItemsResult> acquireItemsResolved)
        {
            // The full-inventory screen reports back with its sender and a result; the sender is
            // used to restore the covered screen first, then the result goes to the caller's
            // continuation so item acquisition can finish.
            CharacterManageFullInventoryViewModel viewModel = new CharacterManageFullInventoryViewModel(character, extraItems.NotAcquiredItems, (s, r) =>
            {
                CompleteFullInventoryManagementHandler(s);
                acquireItemsResolved(r);
            });

            // Null is never pushed, so if nothing was showing, closing this screen finds an empty
            // stack and leaves it visible.
            if (CurrentRoomViewModel != null)
                m_viewModelStack.Push(CurrentRoomViewModel);

            CurrentRoomViewModel = viewModel;
        }

        void CompleteFullInventoryManagementHandler(object sender)
        {
            // Restores only while the finishing screen is still the visible one, so a callback
            // from a screen that was already replaced does not pop another overlay's entry.
            if (CurrentRoomViewModel == sender && m_viewModelStack.Count > 0)
                CurrentRoomViewModel = m_viewModelStack.Pop();
        }

        #region Adventure Signal Handlers

        void CurrentAdventureCompleteHandler(IAdventureContext context)
        {
            // Only the room view model is released; the stack and CurrentRoomViewModel are left as
            // they are.
            if (m_roomViewModel != null)
            {
                m_roomViewModel.Dispose();
                m_roomViewModel = null;
            }
        }
        
        void HidePartyInformationHandler(IAdventureContext context)
        {
            // Pops only when party details is the visible screen, so a stray hide signal cannot
            // drop another overlay; the editor returns here because ViewPartyInformationHandler
            // hid it.
            if (CurrentRoomViewModel == m_characterDetailsViewModel && m_viewModelStack.Count > 0)
            {
                CurrentRoomViewModel = m_viewModelStack.Pop();
                this.ShowHideEditorViewModel(true);
            }
        }

        void ViewPartyInformationHandler(IAdventureContext context)
        {
            if (CurrentRoomViewModel != null)
                m_viewModelStack.Push(CurrentRoomViewModel);

            CurrentRoomViewModel = m_characterDetailsViewModel;
            this.ShowHideEditorViewModel(false);
        }

        void HideInventoryHandler(IAdventureContext context)
        {
            if (CurrentRoomViewModel == m_characterInventoryViewModel && m_viewModelStack.Count > 0)
                CurrentRoomViewModel = m_viewModelStack.Pop();
        }

        void ViewInventoryHandler(IAdventureContext context)
        {
            NavigationSignals.SetTopLevelView.Dispatch((int)ScreenKeys.AdventureRunner);

            if (CurrentRoomViewModel != null)
                m_viewModelStack.Push(CurrentRoomViewModel);

            CurrentRoomViewModel = m_characterInventoryViewModel;
        }

        void HideAchievementHandler()
        {
            // Takes no context because it also serves as the close action given to
            // TrophyRoomViewModel at adventure start.
            NavigationSignals.SetTopLevelView.Dispatch((int)ScreenKeys.AdventureRunner);

            if (CurrentRoomViewModel == m_trophyRoomViewModel && m_viewModelStack.Count > 0)
            {
                CurrentRoomViewModel = m_viewModelStack.Pop();
                this.ShowHideEditorViewModel(true);
            }
        }

        void ViewAchievementHandler(IAdventureContext context)
        {
            if (CurrentRoomViewModel != null)
                m_viewModelStack.Push(CurrentRoomViewModel);

            // Achievements are fetched again each time the trophy room opens, before it becomes
            // visible.
            m_trophyRoomViewModel.GetGlobalAchievements();

            CurrentRoomViewModel = m_trophyRoomViewModel;
        }

        void HideUpgradeAttributesHandler(IAdventureContext context)
        {
            if (CurrentRoomViewModel == m_modifyAttributesViewModel && m_viewModelStack.Count > 0)
                CurrentRoomViewModel = m_viewModelStack.Pop();
        }

        void ViewUpgradeAttributesHandler(IAdventureContext context)
        {
            if (CurrentRoomViewModel != null)
                m_viewModelStack.Push(CurrentRoomViewModel);

            // Initialized each time it opens, so it shows the AP earned since the start.
            m_modifyAttributesViewModel.Initialize(context);
            CurrentRoomViewModel = m_modifyAttributesViewModel;
        }

        #endregion

        #region User Interaction Handlers

        object BuildGenerateItemViewModel(IAdventureContext context)
        {
            // The context must also implement IAdventureEventContext; this builder is reached only
            // through the lookup in RequestUserInteractionHandler, which matches it to
            // GenerateItemsEvent.
            return new ItemGenerationViewModel(((IAdventureEventContext)context).CurrentEvent as GenerateItemsEvent, context);
        }

        object BuildSavingRollViewModel(IAdventureContext context)
        {
            return new SavingRollViewModel(((IAdventureEventContext)context).CurrentEvent as SavingRollEvent, context);
        }

        #endregion

        #region Settings Handlers

        void UpdateUserSettings()
        {
            // Settings are fetched again on each call; when none are registered, the editor state
            // is left unchanged.
            m_userSettings = Provider.Get<UserSettings>();
            if (m_userSettings != null)
                SettingChangedHandler(m_userSettings);
        }

        void SettingChangedHandler(UserSettings userSettings)
        {
            if (userSettings.Editor.IsOn)
            {
                // The editor view model is built lazily, at most once per adventure, because
                // InitialViewModels clears it on each start; with the setting on but no adventure
                // yet, EditorViewModel stays null.
                if (m_adventureEditorViewModel == null && m_currentAdventure != null)
                {
                    m_adventureEditorViewModel = new AdventureEditorViewModel(m_currentAdventure);
                }

                EditorViewModel = m_adventureEditorViewModel;
            }
            else
            {
                EditorViewModel = null;
            }
        }

        void ShowHideEditorViewModel(bool show)
        {
            // Hiding keeps m_adventureEditorViewModel, so showing again restores the same
            // instance; the user setting is not rechecked here.
            EditorViewModel = show ? m_adventureEditorViewModel : null;
        }
        #endregion

        #region Navigation Handlers

        void StartNewAdventure(Adventure adventure, Character character)
        {
            NavigationSignals.SetTopLevelView.Dispatch((int)ScreenKeys.AdventureRunner);

            m_adventureSystem.StartNewAdventure(adventure, character);

            LoadAchievementImages(adventure);

            ShowAchievementRecapDialog(character, adventure);
        }

        private void LoadAchievementImages(Adventure adventure)
        {
            var imageConverter = new ImagePathToSpriteStreamingConverter();
            var achievementSystem = Provider.Get<IAchievementSystem>();
            // Achievements are keyed by the part of the adventure id before the first underscore,
            // so an id "cave_2" looks up "cave" and an id without underscores is used whole.
            // ToList forces the deferred Select chain to run, so every image is converted now, and
            // the resulting list is discarded.
            achievementSystem
                .GetAllAchievementByAdventure(adventure.Id.Split('_')[0])
                .Select(a => a.Image)
                .Select(i => imageConverter.ConvertToTarget(i, typeof(RawImage), null))
                .ToList();
        }

        void ContinueLastAdventure(Adventure adventure, Character character)
        {
            NavigationSignals.SetTopLevelView.Dispatch((int)ScreenKeys.AdventureRunner);

            m_adventureSystem.ContinueLastAdventure(adventure, character);

            ShowAchievementRecapDialog(character, adventure);
        }

        private void ShowAchievementRecapDialog(Character character, Adventure adventure)
        {
            var userProfile = Provider.Get<IUserSystem>().CurrentUserProfile;
            var achievementSystem = Provider.Get<IAchievementSystem>();
            var achievementIds = achievementSystem.GetAllAchievementByAdventure(adventure.Id.Split('_')[0]).Select(a => a.Key).ToList();

            // Keeps only achievements earned by this character whose key belongs to this
            // adventure, so another character's progress in the same adventure does not appear.
            var myAdventureAchievments = userProfile.Achievements
                .Where(ar => ar.AchievedByGuid == character.Guid && achievementIds.Contains(ar.Key))
                .ToList();

            // When the filter leaves nothing, as on a first attempt with this character, no dialog
            // is shown.
            if (myAdventureAchievments != null && myAdventureAchievments.Count > 0)
            {
                var title = "Previously Found Clues";
                var message = $"{character.Name} has investigated {adventure.Name} previously. ";
                message += "Take a moment to review the clues already discovered in this investigation - ";
                message += $"they hold the keys to unlocking all the mysteries in {adventure.Name}.";

                var vm = new ClueRecapDialogViewModel(title, message, character, myAdventureAchievments, null);
                Assets.Signals.ViewSignals.ShowDialog.Dispatch(vm);
            }
        }

        /// <summary>
        /// Disposes the previous room view model and clears the editor view model so the next
        /// settings update builds an editor for the new context; the details, inventory and
        /// attribute view models are created once and reused across adventures.
        /// </summary>
        void InitialViewModels()
        {
            if (m_roomViewModel != null)
            {
                m_roomViewModel.Dispose();
                m_roomViewModel = null;
            }

            if (m_characterDetailsViewModel == null)
                m_characterDetailsViewModel = new InAdventureCharacterDetailsViewModel();

            if (m_characterInventoryViewModel == null)
                m_characterInventoryViewModel = new InAdventureCharacterInventoryViewModel();

            if (m_modifyAttributesViewModel == null)
                m_modifyAttributesViewModel = new ModifyAttributesViewModel();

            m_adventureEditorViewModel = null;
            Provider.Get<HamburgerMenuViewModel>().isVisible = true;
        }

        #endregion

        #region Current Adventure

        void CurrentAdventureStartedHandler(IAdventureContext adventureContext)
        {
            // Order matters: InitialViewModels runs before the helpers are initialized, and
            // m_currentAdventure must be set before UpdateUserSettings so that
            // SettingChangedHandler can build the editor for this adventure.
            InitialViewModels();
            m_currentAdventure = adventureContext;
            m_characterDetailsViewModel.Initialize(m_currentAdventure);
            m_characterInventoryViewModel.Initialize(m_currentAdventure);
            m_modifyAttributesViewModel.Initialize(m_currentAdventure);
            // A new trophy room is created on each start, with HideAchievementHandler as its close
            // action.
            m_trophyRoomViewModel = new TrophyRoomViewModel(() => HideAchievementHandler(), "Return Adventure");


            UpdateUserSettings();

            // Shows the starting room directly instead of waiting for a CurrentRoomChanged signal.
            CurrentRoomChangedHandler(m_currentAdventure);
        }

        void CurrentRoomChangedHandler(IAdventureContext context)
        {
            if (context == m_currentAdventure)
                this.NavigatedToRoom(context.CurrentRoom);
        }

        #endregion

        #region User Interaction

        void RequestUserInteractionHandler(IAdventureContext context)
        {
            // Interactions are shown only for the current adventure and only while a screen is
            // visible.
            if (context == m_currentAdventure && CurrentRoomViewModel != null)
            {
                ShowHideEditorViewModel(false);

                Func<IAdventureContext, object> interactionHanlder;
                // The builder's result becomes an overlay on the room view model and the room's
                // options are hidden; UserInteractionCompleteHandler reverses both and shows the
                // editor again.
                if (m_userInteractionHandlers.TryGetValue(((IAdventureEventContext)context).CurrentEvent.GetType(), out interactionHanlder))
                {
                    m_roomViewModel.ContentOverlay = interactionHanlder(context);
                    m_roomViewModel.ShouldShowOptions = false;
                }
                else
                {
                    Debug.LogError("User Interaction Not Registered: " + ((IAdventureEventContext)context).CurrentEvent.GetType());
                }
            }
        }

        void UserInteractionCompleteHandler(IAdventureContext context)
        {
            if (context == m_currentAdventure)
            {
                m_roomViewModel.ContentOverlay = null;
                m_roomViewModel.ShouldShowOptions = true;
                ShowHideEditorViewModel(true);
            }
        }

        #endregion

        #region Combat

        void BeginCombatHandler(CombatContext combatContext, ICombatSystem combatSystem)
        {
            // Combat takes over only when a screen is visible; the covered screen is pushed for
            // CombatCompleteHandler to restore.
            if (CurrentRoomViewModel != null)
            {
                m_viewModelStack.Push(CurrentRoomViewModel);
                CurrentRoomViewModel = new CombatViewModel(combatContext, combatSystem);
            }
        }

        void CombatCompleteHandler(CombatContext combatContext)
        {
            // Pops the top entry without checking which screen is currently visible.
            if (m_viewModelStack.Count > 0)
                CurrentRoomViewModel = m_viewModelStack.Pop();
        }

        #endregion
    }
}
