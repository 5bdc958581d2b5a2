using System;
using System.IO;
using NortaTec.Adventures.Data.DataPersistance;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;

namespace NortaTecAdventures.Tests.Systems
{
    /// <summary>
    /// Stands in for 002's CacheManager at the systems level: the IP content is the local folder
    /// the tests read, laid out as IpDataCache lays out its cache.
    /// </summary>
    public sealed class StreamingIpCache : ICacheManager
    {
        private readonly string m_ipDataPath;

        public StreamingIpCache(string ipDataPath)
        {
            m_ipDataPath = ipDataPath;
        }

        public void Initialize()
        {
        }

        public string GetIpDataCachePath(string ipId, AssetType assetType)
        {
            string folder = assetType == AssetType.Character ? "DefaultCharacters"
                : assetType == AssetType.ContentMetadata ? "Metadata"
                : assetType == AssetType.Adventure ? "Adventures"
                : "Images";
            return Path.Combine(m_ipDataPath, ipId, folder);
        }

        public void LocallyVerifyAsset(string ipId, CachedAssetInfo asset, Action<CachedAssetInfo> callback)
        {
            throw new NotSupportedException();
        }

        public void UpdateAssetStatus(string ipId, CachedAssetInfo asset, Action<CachedAssetInfo> callback)
        {
            throw new NotSupportedException();
        }

        public void UpdateAsset(string ipId, CachedAssetInfo asset, Action<CachedAssetInfo> callback)
        {
            throw new NotSupportedException();
        }
    }
}
