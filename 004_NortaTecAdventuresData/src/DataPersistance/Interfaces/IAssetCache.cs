using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Data.DataPersistance.Interfaces
{
    /// <summary>
    /// Holds one asset index per IP and the asset groups built on them.
    /// </summary>
    public interface IAssetCache
    {
        void Intialize();
        IpAssetIndex GetOrAddIpIndex(string ipId);
        CacheAssetGroup GetOrAddAssetGroup(IpConfiguration ipConfiguration);

        /// <summary>
        /// Returns null when no group can be built for the adventure.
        /// </summary>
        CacheAssetGroup GetOrAddAssetGroup(Adventure adventure);

        CacheAssetGroup GetOrAddAssetGroup(string groupTag, string ipId);
    }
}
