/*
 * Tracks which IP is current and forwards asset lookups to that IP's asset index in the asset
 * cache. Initialize must run before SetCurrentIp, which reads the persistence system that
 * Initialize fetches. SetCurrentIp must run before any asset method, since each one dereferences
 * the index it sets.
 */
using System;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.DataPersistance;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Systems.Templatization.Interfaces;
using NortaTec.Core.Services;

namespace NortaTec.Adventures.Systems.Templatization
{
    public class TemplatizationManager : ITemplatizationManager
    {
        public event Action<TemplatizationManager> CurrentIpChanged;

        public string CurrentIpId { get; private set; }
        public IpConfiguration CurrentIpConfiguration { get; private set; }
        private IDataPersistanceSystem m_dataPersistance;
        private IpAssetIndex m_ipAssetIndex;
        public IpAssetIndex AssetIndex { get { return m_ipAssetIndex; } }

        public ITemplatizationManager Initialize()
        {
            m_dataPersistance = Provider.Get<IDataPersistanceSystem>();
            return this;
        }

        /// <summary>
        /// The configuration is the persistence system's current configuration, not one looked up
        /// by ipId. CurrentIpChanged fires only after all three values are set, so listeners read
        /// the new state.
        /// </summary>
        public void SetCurrentIp(string ipId)
        {
            CurrentIpId = ipId;
            CurrentIpConfiguration = m_dataPersistance.CurrentIpConfiguration;
            m_ipAssetIndex = Provider.Get<IAssetCache>().GetOrAddIpIndex(ipId);

            if (CurrentIpChanged != null)
            {
                CurrentIpChanged(this);
            }
        }

        public bool TryGetAsset(string name, out CachedAssetInfo asset)
        {
            return m_ipAssetIndex.TryGetAsset(name, out asset);
        }

        public CachedAssetInfo GetOrAddAsset(string name, AssetType assetType)
        {
            return m_ipAssetIndex.GetOrAddAsset(name, assetType);
        }

        public string GetLocalAssetPath(string name)
        {
            CachedAssetInfo cachedAssetInfo;
            // Returns an empty string, not null, when the name is not in the index.
            return m_ipAssetIndex.TryGetAsset(name, out cachedAssetInfo) ? cachedAssetInfo.LocalPath : string.Empty;
        }
    }
}
