using System;
using System.Collections.Generic;

using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Core.Extentions;
using NortaTec.Core.Services;

namespace NortaTec.Adventures.Data.DataPersistance
{
    /// <summary>
    /// The assets of one IP, one shared CachedAssetInfo per name, so every group and caller
    /// holding a name sees the same status. The checks and downloads are done by the registered
    /// ICacheManager.
    /// </summary>
    public class IpAssetIndex
    {
        private readonly Dictionary<string, CachedAssetInfo> m_assets = new Dictionary<string, CachedAssetInfo>();

        public string IpId { get; private set; }

        public IpAssetIndex(string ipId)
        {
            IpId = ipId;
        }

        public CachedAssetInfo GetOrAddAsset(string name, AssetType assetType)
        {
            lock (m_assets)
            {
                CachedAssetInfo asset;
                if (!m_assets.TryGetValue(name, out asset))
                {
                    asset = new CachedAssetInfo { Name = name, AssetType = assetType };
                    m_assets.Add(name, asset);
                }

                return asset;
            }
        }

        public bool TryGetAsset(string name, out CachedAssetInfo asset)
        {
            lock (m_assets)
            {
                return m_assets.TryGetValue(name, out asset);
            }
        }

        /// <summary>
        /// Checks the local copy only; the asset ends LocallyAvailable or MissingLocally.
        /// </summary>
        public void LocallyVerifyAsset(string name, AssetType assetType, Action<CachedAssetInfo> callback)
        {
            LocallyVerifyAsset(GetOrAddAsset(name, assetType), callback);
        }

        public void LocallyVerifyAsset(CachedAssetInfo asset, Action<CachedAssetInfo> callback)
        {
            Provider.Get<ICacheManager>().LocallyVerifyAsset(IpId, asset, callback);
        }

        /// <summary>
        /// Checks the local copy again, whatever was found before.
        /// </summary>
        public void ForceLocallyVerifyAsset(CachedAssetInfo asset, Action<CachedAssetInfo> callback)
        {
            LocallyVerifyAsset(asset, callback);
        }

        /// <summary>
        /// Asks the remote copy for its status and downloads it when newer, then calls back once,
        /// with the asset Verified or in Error.
        /// </summary>
        public void VerifyAsset(string name, AssetType assetType, Action<CachedAssetInfo> callback)
        {
            VerifyAsset(GetOrAddAsset(name, assetType), callback);
        }

        public void VerifyAsset(CachedAssetInfo asset, Action<CachedAssetInfo> callback)
        {
            var cacheManager = Provider.Get<ICacheManager>();
            cacheManager.UpdateAssetStatus(IpId, asset, checkedAsset =>
            {
                if (checkedAsset.Status == CacheAssetStatus.UpdateAvailable)
                {
                    cacheManager.UpdateAsset(IpId, checkedAsset, callback);
                }
                else
                {
                    callback.TryExecute(checkedAsset);
                }
            });
        }

        /// <summary>
        /// Downloads the remote copy.
        /// </summary>
        public void UpdateAsset(CachedAssetInfo asset, Action<CachedAssetInfo> callback)
        {
            Provider.Get<ICacheManager>().UpdateAsset(IpId, asset, callback);
        }
    }
}
