using System;

namespace NortaTec.Adventures.Data.DataPersistance.Interfaces
{
    /// <summary>
    /// Finds, checks and downloads the per-IP asset files. Each call ends by giving the asset a
    /// final status through SetStatus, then calls the callback when there is one.
    /// </summary>
    public interface ICacheManager
    {
        void Initialize();
        string GetIpDataCachePath(string ipId, AssetType assetType);
        void LocallyVerifyAsset(string ipId, CachedAssetInfo asset, Action<CachedAssetInfo> callback);
        void UpdateAssetStatus(string ipId, CachedAssetInfo asset, Action<CachedAssetInfo> callback);
        void UpdateAsset(string ipId, CachedAssetInfo asset, Action<CachedAssetInfo> callback);
    }
}
