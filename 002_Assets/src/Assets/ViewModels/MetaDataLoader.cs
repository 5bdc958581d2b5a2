/*
 * Loads an IP's metadata as a chain of asynchronous callbacks. It verifies the IP configuration
 * script, then verifies the asset group that configuration describes, and downloads updates when
 * needed. After that it loads core data, sound banks and hero portraits and handles the default
 * characters before invoking the caller's callback. LoadMetaData sets LocalVerify once, by
 * comparing a stored timestamp with the heartbeat's metadata timestamp; this chooses between a
 * quick local check and full verification at each stage. Both the local and query paths converge
 * on IpAssetUpdateCompleteHandler, the only place that stores the timestamp.
 */
using System;
using System.Linq;
using NortaTec.Adventures.Data;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureSignals;
using NortaTec.Adventures.Data.DataPersistance;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Signals;
using NortaTec.Adventures.Systems.Templatization.Interfaces;
using NortaTec.Core.ErrorHandling;
using NortaTec.Core.Extentions;
using NortaTec.Core.Services;
using NortaTec.Core.Signals;
using UnityEngine;

namespace Assets.ViewModels
{
    public class MetaDataLoader
    {
        /// <summary>
        /// PlayerPrefs key holding the heartbeat metadata timestamp from the last load that reached
        /// the end of IpAssetUpdateCompleteHandler.
        /// </summary>
        public const string MetaDataDateKey = "MetaDataDate";
        public const string SoundBankDateKey = "SoundBankDate";

        private IpAssetIndex m_ipIndex;
        private IHeartBeatData m_heartBeatData;

        /// <summary>
        /// Stored by LoadMetaData and invoked at the end of IpAssetUpdateCompleteHandler. A new
        /// LoadMetaData call replaces it.
        /// </summary>
        private Action<CacheAssetGroup> m_completedCallback;
        /// <summary>
        /// Set when the update query finds an asset bundle that needs updating. It makes
        /// VerifyIpDefaultCharacters reset all characters instead of verifying them, and is then
        /// cleared.
        /// </summary>
        private bool m_defaultCharactersUpdated;

        public void LoadMetaData(string ipId, Action<CacheAssetGroup> callback)
        {
            try
            {
                IpId = ipId;

                m_completedCallback = callback;
                m_heartBeatData = Services.Provider.Get<IHeartBeatData>();

                var assetCache = Services.Provider.Get<IAssetCache>();
                m_ipIndex = assetCache.GetOrAddIpIndex(IpId);

                // A missing key yields an empty string, which matches only an empty timestamp
                // string; any other mismatch forces full verification.
                LocalVerify = PlayerPrefs.GetString(MetaDataDateKey, string.Empty) == m_heartBeatData.MetaDataTimestamp.ToString();
                if (LocalVerify)
                {
                    Debug.Log("Locally Verify IpConfiguration");
                    m_ipIndex.LocallyVerifyAsset("IpConfiguration.lua", AssetType.Lua, IpConfigurationLocallyVerified);
                }
                else
                {
                    Debug.Log("Fully Verify IpConfiguration");
                    m_ipIndex.VerifyAsset("IpConfiguration.lua", AssetType.Lua, IpConfigurationVerified);
                }
            }
            catch (Exception exc)
            {
                ErrorSignals.LogError.Dispatch(new ErrorLog("Error while loading metadat:  " + ipId, "ApplicationViewModel", "LoadMetaData", exc));
                throw exc;
            }
        }

        private void IpConfigurationLocallyVerified(CachedAssetInfo cachedAsset)
        {
            // Only a VerifiedValid local result skips the full check. Any other status runs
            // VerifyAsset on the same cached entry.
            if (cachedAsset.Status == CacheAssetStatus.VerifiedValid)
            {
                IpConfigurationVerified(cachedAsset);
            }
            else
            {
                m_ipIndex.VerifyAsset(cachedAsset, IpConfigurationVerified);
            }
        }

        private void IpConfigurationVerified(CachedAssetInfo cachedAsset)
        {
            try
            {
                var persistanceSystem = Services.Provider.Get<IDataPersistanceSystem>();
                var templatization = Services.Provider.Get<ITemplatizationManager>();

                // If either service is missing, the chain stops here and the completion callback
                // is never invoked.
                if (persistanceSystem != null && templatization != null)
                {
                    var currentIp = persistanceSystem.LoadIpConfiguration(cachedAsset.LocalPath);
                    // Set before asset verification; IpLoadRequiredSoundBanks later reads the
                    // templatization manager's CurrentIpConfiguration.
                    templatization.SetCurrentIp(IpId);

                    // Verify Ip Assets
                    VerifyIpAssets(currentIp);
                }
            }
            catch (Exception exc)
            {
                ErrorSignals.LogError.Dispatch(new ErrorLog("Error while verified ipconfiguration: ", "ApplicationViewModel", "IpConfigurationVerified", exc));
                throw exc;
            }
        }

        /// <summary>
        /// Asset group within ip tells all actions its assets
        /// as well as compares the cache of all assets to location of assets referenced
        /// in ipconfiguration.
        /// </summary>
        /// <param name="currentIp"></param>
        private void VerifyIpAssets(IpConfiguration currentIp)
        {
            var ipAssets = Services.Provider.Get<IAssetCache>().GetOrAddAssetGroup(currentIp);

            if (LocalVerify)
            {
                ipAssets.LocallyVerify(IpAssetsLocallyVerifyCompleteHandler);
            }
            else
            {
                QueryForUpdates(ipAssets);
            }
        }

        private void IpAssetsLocallyVerifyCompleteHandler(CacheAssetGroup result)
        {
            Debug.Log("Ip Assets Locally Verified Result Complete: " + result);
            // An Unverified local result goes straight to loading without querying for updates.
            // Any other status runs the update query.
            if (result.Status == CacheAssetGroupStatus.Unverified)
            {
                LocallyVerifySoundBankAssets(result);
            }
            else
            {
                QueryForUpdates(result);
            }
        }

        private void LocallyVerifySoundBankAssets(CacheAssetGroup result)
        {
            try
            {
                IpAssetUpdateCompleteHandler(result);
            }
            catch (Exception exc)
            {
                ErrorSignals.LogError.Dispatch(new ErrorLog("Error while Locally Verify SoundBank Assets.", "ApplicationViewModel", "LocallyVerifySoundBankAssets", exc));
                throw exc;
            }
        }

        private void QueryForUpdates(CacheAssetGroup assetGroup)
        {
            ProgressIndicatorSignals.SetTitle.Dispatch("Checking for Updates");
            // The progress indicator is given the group itself, so it can follow the group while
            // the query and any download run.
            ProgressIndicatorSignals.SetBlockingProgress.Dispatch(assetGroup);

            assetGroup.QueryForUpdates(IpAssetQueryCompleteHandler);

            // This is dispatched right after the query starts, without waiting for the query's
            // callback.
            AchievementSignals.UpdateGlobalAchievement.Dispatch();
        }

        private void IpAssetQueryCompleteHandler(CacheAssetGroup result)
        {
            Debug.Log("IpQuery Result Complete: " + result);

            if (result.Status == CacheAssetGroupStatus.RequireUpdate)
            {
                // Only asset bundles are checked here. If any of them needs an update, the default
                // characters are reset later instead of verified.
                m_defaultCharactersUpdated = result.Assets.Any(asset => (asset.Value.AssetType == AssetType.AssetBundle) && (asset.Value.Status == CacheAssetStatus.RequireUpdate));

                // Progress is reset to 0 and the title changed before the download starts.
                ProgressIndicatorSignals.ReportProgress.Dispatch(result, 0f);
                ProgressIndicatorSignals.SetTitle.Dispatch("Downloading Updates");
                result.UpdateAssets(IpAssetUpdateCompleteHandler);
            }
            else
            {
                // Nothing to download, so loading continues directly.
                IpAssetUpdateCompleteHandler(result);
            }
        }

        private void IpAssetUpdateCompleteHandler(CacheAssetGroup result)
        {
            try
            {
                Debug.Log("IpUpdate Result Complete: " + result);

                // Core data is read from the IP's Lua cache path after the group has been verified
                // or updated.
                var ipDataPath = Services.Provider.Get<ICacheManager>().GetIpDataCachePath(IpId, AssetType.Lua);
                Services.Provider.Get<IDataPersistanceSystem>().LoadCoreData(ipDataPath);

                IpLoadRequiredSoundBanks();

                LoadHeroPortraits();

                var path = Services.Provider.Get<ICacheManager>().GetIpDataCachePath(IpId, AssetType.AssetBundle);
                VerifyIpDefaultCharacters(path);

                // Cache Meta verify
                PlayerPrefs.SetString(MetaDataDateKey, m_heartBeatData.MetaDataTimestamp.ToString());
                // The timestamp is saved only after every loading step above succeeds. If any step
                // throws, the stored value stays stale and the next load does a full verification.
                PlayerPrefs.Save();

                m_completedCallback.TryExecute(result);
            }
            catch (Exception exc)
            {
                ErrorSignals.LogError.Dispatch(new ErrorLog("Error while Locally Verify SoundBank Assets.", "ApplicationViewModel", "IpAssetUpdateCompleteHandler", exc));
                throw exc;
            }
        }

        private void IpLoadRequiredSoundBanks()
        {
            var ipConfig = Services.Provider.Get<ITemplatizationManager>().CurrentIpConfiguration;
            SoundSignals.LoadSoundBanks.Dispatch(ipConfig.RequiredSoundBanks);
        }

        private void LoadHeroPortraits()
        {
            var definitions = Services.Provider.Get<IDataPersistanceSystem>().AvailableHeroPortraitDefinitions;
            // A group named "heroPortraits", scoped to this IP. Every image path of every portrait
            // definition is added to it as a CharacterImage asset.
            var portraitsGroup = Services.Provider.Get<IAssetCache>().GetOrAddAssetGroup("heroPortraits", IpId);
            foreach (HeroPortraitDefinition definition in definitions)
            {
                foreach (string imagepath in definition.ImagePaths)
                {
                    portraitsGroup.AddAsset(imagepath, AssetType.CharacterImage);
                }
            }

            // The listener is registered before QueryForUpdates is called. On its first status
            // change, a RequireUpdate status starts a download with no callback, and the loader
            // carries on without waiting for portraits.
            portraitsGroup.StatusChanged.AddOneTimeListener(cag =>
            {
                if (cag.Status == CacheAssetGroupStatus.RequireUpdate)
                {
                    cag.UpdateAssets(null);
                }
            });

            portraitsGroup.QueryForUpdates(null);
        }

        private void VerifyIpDefaultCharacters(string cachePath)
        {
            if (m_defaultCharactersUpdated == false)
            {
                Services.Provider.Get<IDataPersistanceSystem>().VerifyIpDefaultCharacters(cachePath);
            }
            else
            {
                Services.Provider.Get<IDataPersistanceSystem>().ResetAllCharacters(true);
                // Cleared so that a later load resets characters only if its own query flags
                // bundles again.
                m_defaultCharactersUpdated = false;
            }
        }

        public string IpId { get; private set; }

        public bool LocalVerify { get; private set; }
    }
}
