/*
 * Owns the single active adventure: starts or resumes it, and tears it down when signals report it
 * paused, abandoned or completed. Initialize must run first; it fetches the persistence, event and
 * character services and subscribes the three handlers. Starting creates a log, builds an
 * AdventureContext, restores its state, saves the character marked as in progress and announces
 * the start. Resuming reuses the stored log when one exists. Each handler acts only on the current
 * adventure, disposing it before navigating to the menu or the score screen.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureLogs.Interfaces;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureSignals;
using NortaTec.Adventures.Data.DataPersistance;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Signals;
using NortaTec.Adventures.Systems.AdventureEvents;
using NortaTec.Adventures.Systems.AdventureEvents.Interfaces;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using NortaTec.Adventures.Systems.User.Interfaces;
using NortaTec.Core.ErrorHandling;
using NortaTec.Core.Services;
using NortaTec.Core.Threading;

namespace NortaTec.Adventures.Systems.AdventureRunner
{
    public class AdventureRunnerSystem : IAdventureRunnerSystem
    {
        private IDataPersistanceSystem m_dataPersistanceSystem;
        
        private IAdventureEventSystem m_adventureEventSystem;

        private ICharacterManager m_characterManager;

        #region Initialization

        /// <summary>
        /// Null while no adventure runs. Only the start and continue methods set it, and
        /// ClearAdventure resets it.
        /// </summary>
        public IAdventureContext CurrentAdventure { get; private set; }

        public IAdventureRunnerSystem Initialize()
        {
            m_dataPersistanceSystem = Provider.Get<IDataPersistanceSystem>();

            m_adventureEventSystem = Provider.Get<IAdventureEventSystem>();

            m_characterManager = Provider.Get<ICharacterManager>();

            // Every Initialize call adds the three listeners. Each handler compares the dispatched
            // context with CurrentAdventure and only traces a mismatch.
            AdventureSignals.AdventurePaused.AddListener(AdventurePausedHandler);

            AdventureSignals.AdventureAbandoned.AddListener(AdventureAbandonedHandler);

            AdventureSignals.AdventureComplete.AddListener(AdventureCompletedHandler);

            return this;
        }

        #endregion //Initialization

        #region Signal Handlers

        /// <summary>
        /// Unlike pausing, abandoning records Aborted in the log. Neither handler clears
        /// InProgressAdventureStoreId or saves the character.
        /// </summary>
        private void AdventureAbandonedHandler(IAdventureContext context)
        {
            if (context == CurrentAdventure)
            {
                ClearAdventure();

                context.Log.Completed(AdventureCompletedReason.Aborted);

                SoundSignals.PlaySoundEffect.Dispatch("Main_Menu");

                NavigationSignals.SetTopLevelView.Dispatch(TopLevelViewOption.Menu);
            }
            else
            {
                Trace.WriteLine("AdventureAbandonedHandler: Context not equal to CurrentAdventure");
            }
        }

        /// <summary>
        /// Pausing writes nothing to the log and leaves the character's in-progress id untouched.
        /// </summary>
        private void AdventurePausedHandler(IAdventureContext context)
        {
            if (context == CurrentAdventure)
            {
                ClearAdventure();

                SoundSignals.PlaySoundEffect.Dispatch("Main_Menu");

                NavigationSignals.SetTopLevelView.Dispatch(TopLevelViewOption.Menu);
            }
            else
            {
                Trace.WriteLine("AdventurePausedHandler: Context not equal to CurrentAdventure");
            }
        }

        /// <summary>
        /// The in-progress id is cleared before any status check. Statuses other than Player_Died,
        /// Party_Wiped and Completed change only that in-memory id and leave the adventure running.
        /// </summary>
        private void AdventureCompletedHandler(IAdventureContext context)
        {
            if (context == CurrentAdventure)
            {
                context.Character.BaseCharacter.InProgressAdventureStoreId = string.Empty;

                if (context.Status == CompleteAdventureStatus.Player_Died
                    || context.Status == CompleteAdventureStatus.Party_Wiped)
                {
                    // Player_Died logs Player_Died and Party_Wiped logs Wiped_Out. The base
                    // character is saved without ApplyChangesToBaseCharacter, so changes from this
                    // run are not merged into it.
                    context.Log.Completed(context.Status== CompleteAdventureStatus.Player_Died ?AdventureCompletedReason.Player_Died : AdventureCompletedReason.Wiped_Out);

                    m_characterManager.SaveCharacter(context.Character.BaseCharacter, null);

                    ClearAdventure();

                    SoundSignals.PlaySoundEffect.Dispatch("Character_Die");

                    // A death passes a null score to the score screen.
                    NavigationSignals.AdventureScoreScreen.Dispatch(null, context);
                }
                else if (context.Status == CompleteAdventureStatus.Completed)
                {
                    context.Log.Completed(AdventureCompletedReason.Completed);

                    // Each score is the run character's value minus the base character's value.
                    // Example: base GOLD 40 and current GOLD 65 give GPV 25.
                    var score = new Dictionary<string, float>
                                {
                                    { "AP", context.Character.GetAttributeValueOrZero("AP") - context.Character.BaseCharacter.GetAttributeValueOrZero("AP") },
                                    { "GPV", context.Character.GetAttributeValueOrZero("GOLD") - context.Character.BaseCharacter.GetAttributeValueOrZero("GOLD") },
                                    { "LVLPTS", context.Character.GetAttributeValueOrZero("LVLPTS") - context.Character.BaseCharacter.GetAttributeValueOrZero("LVLPTS") },
                                };

                    // Runs after the score is built, so the deltas are measured against the
                    // pre-adventure base values.
                    context.Character.ApplyChangesToBaseCharacter();

                    m_characterManager.SaveCharacter(context.Character.BaseCharacter, null);

                    ClearAdventure();

                    NavigationSignals.AdventureScoreScreen.Dispatch(score, context);
                }
            }
            else
            {
                Trace.WriteLine("AdventureCompletedHandler: Context not equal to CurrentAdventure");
            }
        }

        #endregion //Signal Handlers

        #region Public Methods

        public void StartNewAdventure(string adventureId, Character character)
        {
            // Resolves the asset index for the configured IP, then verifies the adventure's .lua
            // text asset. Starting continues in the callback, so this method may return before the
            // adventure exists.
            IpAssetIndex index = Provider.Get<IAssetCache>().GetOrAddIpIndex(m_dataPersistanceSystem.CurrentIpConfiguration.IpId);
            index.VerifyAsset(adventureId + ".lua", AssetType.Text, a => StartNewAdventureAssetStatusChangedHandler(a, character));
        }

        /// <summary>
        /// Only Success and Error are handled; any other status reported to the callback is
        /// ignored.
        /// </summary>
        private void StartNewAdventureAssetStatusChangedHandler(CachedAssetInfo asset, Character character)
        {
            if (asset.Status == CacheAssetStatus.Success)
            {
                Adventure adventure = m_dataPersistanceSystem.LoadAdventure(asset.LocalPath);
                // The Adventure overload reports an error and stops if LoadAdventure returned
                // null.
                StartNewAdventure(adventure, character);
            }
            else if (asset.Status == CacheAssetStatus.Error)
            {
                Console.WriteLine("Error getting adventure: " + asset.ErrorMessage);
                ErrorSignals.Error.Dispatch("Unable to load Adventure");
                            
                NavigationSignals.SetTopLevelView.Dispatch(TopLevelViewOption.Menu);
            }
        }

        /// <summary>
        /// The log is created before any running adventure is cleared. A replaced adventure is
        /// disposed without logging or saving.
        /// </summary>
        public void StartNewAdventure(Adventure adventure, Character character)
        {
            if (adventure == null)
            {
                ErrorSignals.Error.Dispatch("Adventure is not selected");
                return;
            }

            IAdventureLog log = Provider.Get<IAdventureLogSystem>().CreateNewAdventureLog(adventure.Id, character, true);
            UserProfile profile = Provider.Get<IUserSystem>().CurrentUserProfile;

            if(CurrentAdventure != null)
            {
                Trace.WriteLine("StartNewAdventure: Attempting to start new adventure when CurrentAdventure is not null");
                ClearAdventure();
            }

            CurrentAdventure = new AdventureContext(adventure, character, log, m_adventureEventSystem, profile);

            CurrentAdventure.SetAdventureState();

            // Marking the character with the adventure id and saving records the run as in
            // progress; AdventureCompletedHandler clears it again.
            character.InProgressAdventureStoreId = adventure.Id;
            m_characterManager.SaveCharacter(character, null);

            AdventureSignals.AdventureStarted.Dispatch(CurrentAdventure);
        }

        /// <summary>
        /// Falls back to a fresh log, with a message that the run starts over, when none can be
        /// fetched. It does not set or save InProgressAdventureStoreId, and it dispatches
        /// AdventureResumed rather than AdventureStarted.
        /// </summary>
        public void ContinueLastAdventure(Adventure adventure, Character character)
        {
            IAdventureLog log = Provider.Get<IAdventureLogSystem>().GetAdventureLog(adventure, character, true);
            if (log == null)
            {
                ErrorSignals.Error.Dispatch("Unable to continue Adventure.  Starting Over...");
                log = Provider.Get<IAdventureLogSystem>().CreateNewAdventureLog(adventure.Id, character, true);
            }
            UserProfile profile = Provider.Get<IUserSystem>().CurrentUserProfile;

            if (CurrentAdventure != null)
            {
                Trace.WriteLine("ContinueLastAdventure: Attempting to start new adventure when CurrentAdventure is not null");
                ClearAdventure();
            }
            
            CurrentAdventure = new AdventureContext(adventure, character, log, m_adventureEventSystem, profile);

            CurrentAdventure.SetAdventureState();

            AdventureSignals.AdventureResumed.Dispatch(CurrentAdventure);
        }

        #endregion //Public Methods

        #region Private Methods

        /// <summary>
        /// Calls Dispose on CurrentAdventure, so it needs a non-null value, and then empties the
        /// slot for the next start.
        /// </summary>
        private void ClearAdventure()
        {
            CurrentAdventure.Dispose();
            CurrentAdventure = null;
        }

        #endregion //Private Methods

    }
}
