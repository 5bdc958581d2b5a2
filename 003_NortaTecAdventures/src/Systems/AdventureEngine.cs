using System;
using NortaTec.Adventures.Data.AdventureLogs;
using NortaTec.Adventures.Data.AdventureLogs.Interfaces;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureSignals;
using NortaTec.Adventures.Systems.AdventureEvents;
using NortaTec.Adventures.Systems.AdventureRunner;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using NortaTec.Adventures.Systems.BardsRetelling;
using NortaTec.Adventures.Systems.BardsRetelling.Interfaces;
using NortaTec.Adventures.Systems.Combat;
using NortaTec.Adventures.Systems.Combat.Interfaces;
using NortaTec.Adventures.Systems.Dice;
using NortaTec.Adventures.Systems.ItemGeneration;
using NortaTec.Adventures.Systems.Templatization.Interfaces;
using NortaTec.Adventures.Systems.User.Interfaces;
using NortaTec.Adventures.Data.DataPersistance;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Signals;
using NortaTec.Core.ErrorHandling;
using NortaTec.Core.Extentions;
using NortaTec.Core.Logging;
using NortaTec.Core.Services;
using NortaTec.Core.Signals;
using NortaTec.Core.Threading;

namespace NortaTec.Adventures.Systems
{
    /// <summary>
    /// Routes navigation signals that start or continue an adventure through asset verification,
    /// then re-dispatches them once the adventure is loaded.
    /// </summary>
    public class AdventureEngine : IAdventureEngine
    {
        #region Properties
        public Adventure CurrentAdventure { get; set; }
        public Character CurrentCharacter { get; set; }
        private AdventureAssetsLoader m_adventureAssetsLoader = new AdventureAssetsLoader();
        /// <summary>
        /// Remembered between the request and the asynchronous loader callback to decide whether to
        /// dispatch a continue or a new-start signal.
        /// </summary>
        private bool m_isContinueAttempt;
        #endregion Properties

        #region Initialization
        /// <summary>
        /// Subsystems are registered at construction, so other code can resolve them before
        /// Initialize runs; Initialize must still be called to hook up signals.
        /// </summary>
        public AdventureEngine()
        {
            RegisterSubSystems();
        }

        public IAdventureEngine Initialize()
        {       
            RegisterSignals();
            InitializeSubSystems();
            return this; 
        }

        /// <summary>
        /// Each call registers fresh instances, so constructing a second engine replaces the ones
        /// held by the provider.
        /// </summary>
        private void RegisterSubSystems()
        {
            Provider.Register<IAdventureEventSystem>(new AdventureEventSystem());
            Provider.Register<IAdventureRunnerSystem>(new AdventureRunnerSystem());
            Provider.Register<ICombatSystem>(new CombatSystem());
            Provider.Register<IItemGenerator>(new ItemGenerator());
            Provider.Register<IAdventureLogSystem>(new AdventureLogSystem());
            Provider.Register<IBardRetellingSystem>(new BardsSystem());
            Provider.Register(new DiceRoller());
        }

        private void InitializeSubSystems()
        {
            Provider.Get<IAdventureRunnerSystem>().Initialize();
            Provider.Get<IAdventureLogSystem>().Initialize();
            Provider.Get<IBardRetellingSystem>().Initialize(Provider.Get<IDataPersistanceSystem>());
            Provider.Get<DiceRoller>().Initialize();
        }

        private void RegisterSignals()
        {
            NavigationSignals.StartNewAdventureAttemptByIpAndId.AddListener(StartNewAdventureAttemptByIpAndIdHandler);
            NavigationSignals.ContinueLastAdventureAttemptByIpAndId.AddListener(ContinueLastAdventureByIpAndIdHandler);
            NavigationSignals.StartNewSharedAdventureAttempt.AddListener(StartNewSharedAdventureAttemptHandler);
            NavigationSignals.ContinueLastSharedAdventureAttempt.AddListener(ContinueLastSharedAdventureAttemptHandler);
            NavigationSignals.ExitCurrentAdventure.AddListener(ExitCurrentAdventureHandler);
            AdventureSignals.AbandonPausedAdventure.AddListener(AbandonPausedAdventure);
        }
        #endregion Initialization

        #region Signal Handlers
        /// <summary>
        /// All four start/continue handlers share one loader instance, so a second request before
        /// the first completes overwrites the callback and loaded state.
        /// </summary>
        private void ContinueLastSharedAdventureAttemptHandler(Adventure adventure, Character character)
        {
            ProfileTimer.Mark("AdventureEngine.ContinueLastSharedAdventureAttemptHandler - Start");
            CurrentCharacter = character;
            m_isContinueAttempt = true;
            m_adventureAssetsLoader.LocalVerifyWithBlockingFallback(adventure, AdventureAssetLoaderComplete);
        }
    
        private void StartNewSharedAdventureAttemptHandler(Adventure adventure, Character character)
        {
            ProfileTimer.Mark("AdventureEngine.StartNewSharedAdventureAttemptHandler - Start");
            CurrentCharacter = character;
            m_isContinueAttempt = false;
            m_adventureAssetsLoader.LocalVerifyWithBlockingFallback(adventure, AdventureAssetLoaderComplete);
        }

        private void StartNewAdventureAttemptByIpAndIdHandler(string ipId, string adventureId, Character character)
        {
            ProfileTimer.Mark("AdventureEngine.StartNewAdventureAttemptByIpAndIdHandler - Start");
            CurrentCharacter = character;
            m_isContinueAttempt = false;
            m_adventureAssetsLoader.LocalVerifyWithBlockingFallback(ipId, adventureId, AdventureAssetLoaderComplete);
        }

        private void ContinueLastAdventureByIpAndIdHandler(string ipId, string adventureId, Character character)
        {
            ProfileTimer.Mark("AdventureEngine.ContinueLastAdventureByIpAndIdHandler - Start");
            CurrentCharacter = character;
            m_isContinueAttempt = true;
            m_adventureAssetsLoader.LocalVerifyWithBlockingFallback(ipId, adventureId, AdventureAssetLoaderComplete);
        }

        /// <summary>
        /// The adventure is started from the locally verified copy first; the update check
        /// afterwards uses its own loader so it cannot disturb the shared one.
        /// </summary>
        private void AdventureAssetLoaderComplete(ActionAttemptResult<Adventure> result)
        {
            ProfileTimer.Mark("AdventureEngine.AdventureAssetLoaderComplete - Start");
            if (result.Success)
            {
                CurrentAdventure = result.Data;
                StartCurrentAdventure();

                // Start a background load to get updates
                new AdventureAssetsLoader().BackgroundVerifyAll(CurrentAdventure, null);
            }
            else
            {
                ErrorSignals.Error.Dispatch("Failed to load Adventure: " + result.ErrorMessage);
                NavigationSignals.SetTopLevelView.Dispatch(NavigationLevels.MainMenu);
            }
        }

        private void StartCurrentAdventure()
        {
            // Sound banks are requested before navigation so the adventure's sounds can be loaded
            // by the time it starts.
            SoundSignals.LoadSoundBanks.Dispatch(CurrentAdventure.AdditionalSoundBanks);
            if (m_isContinueAttempt)
                NavigationSignals.ContinueLastAdventureAttempt.Dispatch(CurrentAdventure, CurrentCharacter);
            else
                NavigationSignals.StartNewAdventureAttempt.Dispatch(CurrentAdventure, CurrentCharacter);
        }

        private void ExitCurrentAdventureHandler()
        {
            CurrentAdventure = null;
            SoundSignals.PlaySoundEffect.Dispatch("Main_Menu");
            NavigationSignals.SetTopLevelView.Dispatch(NavigationLevels.MainMenu);
        }

        private void AbandonPausedAdventure(string adventureId, string characterId)
        {
            // Removes the saved log for this adventure and character pair, which is what a later
            // continue attempt would resume from.
            Provider.Get<IAdventureLogSystem>().DeleteAdventureLog(adventureId, characterId, true);
        }
        #endregion Signal Handlers
    }

    /// <summary>
    /// Finds the adventure script and its asset group in the cache, verifies them locally or
    /// remotely, and reports the loaded adventure through one callback. Holds per-load state, so
    /// one instance serves one load at a time.
    /// </summary>
    public class AdventureAssetsLoader
    {
        public Adventure Adventure { get; private set; }
        private IpAssetIndex m_ipAssetIndex;
        private CachedAssetInfo m_luaCachedAsset;
        private CacheAssetGroup m_adventureCacheAssetGroup;
        private Action<ActionAttemptResult<Adventure>> m_callback;

        /// <summary>
        /// Verify all of the assets in the adventure and load it once verified or downloaded.
        /// </summary>
        public void BlockingVerifyAll(string ipId, string adventureId, Action<ActionAttemptResult<Adventure>> callback)
        {
            m_callback = callback;

            GetIpIndexAndLuaCachedAsset(ipId, adventureId);

            BeginBlockingVerifyAll();
        }

        /// <summary>
        /// Verify all of the assets in the adventure locally and load it once verified.
        /// If the local version is unavailable verify and download everything needed.
        /// </summary>
        public void LocalVerifyWithBlockingFallback(string ipId, string adventureId, Action<ActionAttemptResult<Adventure>> callback)
        {
            m_callback = callback;

            GetIpIndexAndLuaCachedAsset(ipId, adventureId);

            // Only the local check runs here; a missing script escalates to the blocking remote
            // path in NonBlockingAdventureManifestVerified.
            m_ipAssetIndex.LocallyVerifyAsset(m_luaCachedAsset, NonBlockingAdventureManifestVerified);
        }

        /// <summary>
        /// Verify all of the assets in the adventure locally and load it once verified.
        /// If the local version is unavailable verify and download everything needed.
        /// </summary>
        public void LocalVerifyWithBlockingFallback(Adventure adventure, Action<ActionAttemptResult<Adventure>> callback)
        {
            m_callback = callback;
            Adventure = adventure;
            GetIpIndexAndLuaCachedAsset(adventure.IpId, adventure.Id);

            // The adventure object is already supplied, so the script check is skipped and only
            // its asset group is verified.
            NonBlockingLocallyVerifyAdventureAssets();
        }

        /// <summary>
        /// Verify all of the assets in the adventure in the background, reloading the adventure
        /// if a newer version is found and querying for asset updates.
        /// </summary>
        public void BackgroundVerifyAll(Adventure adventure, Action<ActionAttemptResult<Adventure>> callback)
        {
            m_callback = callback;
            Adventure = adventure;
            GetIpIndexAndLuaCachedAsset(adventure.IpId, adventure.Id);

            // Progress is shown non-blocking so the player can keep playing while updates are
            // checked.
            ProgressIndicatorSignals.SetNonBlockingProgress.Dispatch(m_luaCachedAsset);

            m_ipAssetIndex.VerifyAsset(m_luaCachedAsset, BackgroundAdventureManifestVerified);
        }

        /// <summary>
        /// Find the local ip directory from the asset cache and the lua file for the adventure.
        /// </summary>
        private void GetIpIndexAndLuaCachedAsset(string ipId, string adventureId)
        {
            m_ipAssetIndex = Provider.Get<IAssetCache>().GetOrAddIpIndex(ipId);
            // The script file is named after the adventure id, e.g. id "abc" maps to "abc.lua".
            m_luaCachedAsset = m_ipAssetIndex.GetOrAddAsset(
                adventureId + ".lua",
                AssetType.AdventureLua);
        }

        /// <summary>
        /// Reports failure through the callback itself, so callers only need to stop when it
        /// returns false.
        /// </summary>
        private bool GetAdventureCacheAssetGroup()
        {
            m_adventureCacheAssetGroup = Provider.Get<IAssetCache>().GetOrAddAssetGroup(Adventure);

            if (m_adventureCacheAssetGroup == null)
            {
                m_callback.TryExecute(new ActionAttemptResult<Adventure> { Success = false, ErrorMessage = "Failed to load AdventureCacheAssetGroup", Data = Adventure });
                return false;
            }

            return true;
        }

        /// <summary>
        /// If no persistence system is registered, or the load fails, Adventure is left unchanged.
        /// </summary>
        private void LoadAdventure(string localPath)
        {
            var dps = Provider.Get<IDataPersistanceSystem>();
            if (dps != null)
            {
                Adventure = dps.LoadAdventure(localPath) ?? Adventure;

                // We are not loading in an old adventure. This will bypass the database check in case we are loading an adventure in development.
                if (String.IsNullOrEmpty(Adventure.IpId))
                    Adventure.IpId = dps.CurrentIpConfiguration?.IpId;
            }
        }

        /// <summary>
        /// Verify all of the assets in the adventure and load it once verified or downloaded.
        /// </summary>
        private void BeginBlockingVerifyAll()
        {
            // It is possible that we will not have loaded the actual adventure instance yet as we are just verifying that the manifest is up to date
            // so we should keep the cache asset instance.
            ProgressIndicatorSignals.SetBlockingProgress.Dispatch(m_luaCachedAsset);
            ProgressIndicatorSignals.SetTitle.Dispatch("Loading Adventure");
            // Fixed progress checkpoints: 0.2 when the script check starts, 0.8 once it is
            // verified and loading begins.
            ProgressIndicatorSignals.ReportProgress.Dispatch(m_luaCachedAsset, 0.2f);
            m_ipAssetIndex.VerifyAsset(m_luaCachedAsset, BlockingAdventureManifestVerified);
        }

        private void BlockingAdventureManifestVerified(CachedAssetInfo cachedAssetInfo)
        {
            // Note that we may have already downloaded our adventure through the asset package but we still need to load it.
            if (cachedAssetInfo.Status == CacheAssetStatus.VerifiedFromRemote)
            {
                ProgressIndicatorSignals.ReportProgress.Dispatch(cachedAssetInfo, 0.8f);
                LoadAdventure(cachedAssetInfo.LocalPath);
                ProgressIndicatorSignals.CompleteProgress.Dispatch(cachedAssetInfo);

                BlockingVerifyAdventureAssets();
            }
            else
            {
                ProgressIndicatorSignals.CompleteProgress.Dispatch(cachedAssetInfo);
                ErrorSignals.Error.Dispatch("Failed to load Adventure: " + cachedAssetInfo.Status);
                NavigationSignals.SetTopLevelView.Dispatch(NavigationLevels.MainMenu);
            }
        }

        private void BlockingVerifyAdventureAssets()
        {
            if (GetAdventureCacheAssetGroup())
            {
                // A group already verified from remote needs no further query and completes
                // immediately.
                if (m_adventureCacheAssetGroup.Status != CacheAssetGroupStatus.VerifiedFromRemote)
                {
                    ProgressIndicatorSignals.SetTitle.Dispatch("Checking for Updates");
                    ProgressIndicatorSignals.SetBlockingProgress.Dispatch(m_adventureCacheAssetGroup);
                    m_adventureCacheAssetGroup.QueryForUpdates(BlockingQueryAdventureAssetsComplete);
                }
                else
                {
                    BlockingVerifyAllComplete(m_adventureCacheAssetGroup);
                }
            }
        }

        private void BlockingQueryAdventureAssetsComplete(CacheAssetGroup cacheAssetGroup)
        {
            // Any status other than DownloadNeeded is treated as up to date and completes as a
            // success.
            if (cacheAssetGroup.Status == CacheAssetGroupStatus.DownloadNeeded)
            {
                ProgressIndicatorSignals.ReportProgress.Dispatch(cacheAssetGroup, 0f);
                ProgressIndicatorSignals.SetTitle.Dispatch("Downloading Updates");
                // Progress is reset to 0 because the bar now tracks the download rather than the
                // update query.
                cacheAssetGroup.UpdateAssets(BlockingVerifyAllComplete);
            }
            else
            {
                BlockingVerifyAllComplete(m_adventureCacheAssetGroup);
            }
        }

        private void BlockingVerifyAllComplete(CacheAssetGroup cacheAssetGroup)
        {
            ProgressIndicatorSignals.CompleteProgress.Dispatch(cacheAssetGroup);

            // Note that this is called even if there was no download needed
            m_callback.TryExecute(new ActionAttemptResult<Adventure> { Success = true, Data = Adventure });
        }

        private void NonBlockingAdventureManifestVerified(CachedAssetInfo cachedAssetInfo)
        {
            if (cachedAssetInfo.LocallyAvailable)
            {
                LoadAdventure(cachedAssetInfo.LocalPath);
                NonBlockingLocallyVerifyAdventureAssets();
            }
            else
            {
                BeginBlockingVerifyAll();
            }
        }

        private void NonBlockingLocallyVerifyAdventureAssets()
        {
            if (GetAdventureCacheAssetGroup())
            {
                ProgressIndicatorSignals.SetNonBlockingProgress.Dispatch(m_adventureCacheAssetGroup);
                m_adventureCacheAssetGroup.LocallyVerify(NonBlockingLocallyVerifyAllComplete);
            }
        }

        private void NonBlockingLocallyVerifyAllComplete(CacheAssetGroup cacheAssetGroup)
        {
            // Both local and remote verification count as usable assets.
            if (m_adventureCacheAssetGroup.Status == CacheAssetGroupStatus.LocallyVerified
             || m_adventureCacheAssetGroup.Status == CacheAssetGroupStatus.VerifiedFromRemote)
            {
                // In this case we were able to load the manifest and find that all of the adventure assets are available locally.
                // Note that this is called even if there was no download needed
                m_callback.TryExecute(new ActionAttemptResult<Adventure> { Success = true, Data = Adventure });
            }
            else
            {
                // In this case we don't have the needed assets and need to run a full verify to determine the best way to load them.
                BlockingVerifyAdventureAssets();
            }
        }

        private void BackgroundAdventureManifestVerified(CachedAssetInfo cachedAssetInfo)
        {
            // We got a newer version of the adventure so load the updated one.
            if (Adventure.SourceFileTimeStamp != cachedAssetInfo.LocalDateTime)
            {
                LoadAdventure(cachedAssetInfo.LocalPath);
            }

            // regardless of the updated state of the adventure we still to verify everything.
            BackgroundVerifyAdventureAssets();
        }

        private void BackgroundVerifyAdventureAssets()
        {
            if (GetAdventureCacheAssetGroup())
            {
                if (m_adventureCacheAssetGroup.Status != CacheAssetGroupStatus.VerifiedFromRemote)
                {
                    m_adventureCacheAssetGroup.QueryForUpdates(BackgroundVerifyAllComplete);
                }
                else
                {
                    BackgroundVerifyAllComplete(m_adventureCacheAssetGroup);
                }
            }
        }

        /// <summary>
        /// Always reports success, whatever the outcome of the update query.
        /// </summary>
        private void BackgroundVerifyAllComplete(CacheAssetGroup cacheAssetGroupd)
        {
            m_callback.TryExecute(new ActionAttemptResult<Adventure> { Success = true, Data = Adventure });
        }
    }
}
