/*
 * Lets callers switch the current IP and then look up, register and locate its cached assets by
 * name.
 */
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.DataPersistance;

namespace NortaTec.Adventures.Systems.Templatization.Interfaces
{
    /// <summary>
    /// Holds the current IP, its configuration and its asset index.
    /// </summary>
    public interface ITemplatizationManager
    {
        string CurrentIpId { get; }
        IpConfiguration CurrentIpConfiguration { get; }
        IpAssetIndex AssetIndex { get; }
        /// <summary>
        /// Returns the manager itself, so a caller can initialize it and use it in one expression.
        /// </summary>
        ITemplatizationManager Initialize();
        void SetCurrentIp(string ipId);
        bool TryGetAsset(string name, out CachedAssetInfo asset);
        CachedAssetInfo GetOrAddAsset(string name, AssetType assetType);
        string GetLocalAssetPath(string name);
    }
}
