/*
 * Tracks a group of cached assets through three asynchronous passes: local verification, querying
 * for remote updates, and downloading updates. Each pass sets Status, fills m_pendingQueryItems
 * with the assets it waits on, and asks the ICacheManager from Provider to act on each asset. The
 * results come back through each asset's StatusChanged signal, which AssetStatusChangedHandler
 * routes by the group's current Status. As reports arrive, pending items are removed and progress
 * is dispatched; when none remain, the group settles on a final Status and dispatches
 * StatusChanged. Callbacks given to the passes are one-time listeners on that signal.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Core.Extentions;
using NortaTec.Core.Services;
using NortaTec.Core.Signals;

namespace NortaTec.Adventures.Data.DataPersistance
{
    public class CacheAssetGroup
    {
        // Asset Cache Group Properties
        public string IpId;
        public string GroupTag;
        public Dictionary<string, CachedAssetInfo> Assets { get; private set; }

        // Query Properties
        public CacheAssetGroupStatus Status;
        /// <summary>
        /// Counts assets that reported MissingLocally during the last local pass; reset only at the
        /// start of LocallyVerify.
        /// </summary>
        public int MissingLocalCount;
        /// <summary>
        /// Sum of RemoteSize over assets reported in the last query pass. UpdateAssets does not
        /// reset it, because it uses it as the progress denominator.
        /// </summary>
        public int TotalSize;
        /// <summary>
        /// Bytes still to download: it grows during a query for each UpdateAvailable asset and
        /// shrinks during updating as assets reach Verified.
        /// </summary>
        public int UpdateSize;

        // Performance
        public Stopwatch Stopwatch;

        // Query Fields
        private readonly HashSet<CachedAssetInfo> m_pendingQueryItems = new HashSet<CachedAssetInfo>();
        /// <summary>
        /// Used by AddAsset(name, assetType) to obtain the asset info object for a name.
        /// </summary>
        private readonly IpAssetIndex m_ipAssetIndex;

        /// <summary>
        /// Dispatched with the group itself when a pass finishes, which also fires the one-time
        /// callbacks registered by the passes.
        /// </summary>
        public Signal<CacheAssetGroup> StatusChanged = new Signal<CacheAssetGroup>();

        /// <summary>
        /// A new group has no assets and NoStatus; IpId and GroupTag are set by the caller through
        /// their public fields.
        /// </summary>
        public CacheAssetGroup(IpAssetIndex ipAssetIndex)
        {
            m_ipAssetIndex = ipAssetIndex;
            Assets = new Dictionary<string, CachedAssetInfo>();
            Status = CacheAssetGroupStatus.NoStatus;
        }

        /// <summary>
        /// Add to the asset group using a simple 'local' file path name
        /// </summary>
        public void AddAsset(string name, AssetType assetType)
        {
            if (string.IsNullOrEmpty(name))
            {
                return;
            }

            // A leading "ip:" is removed, so "ip:maps/a.png" and "maps/a.png" share one key.
            if (name.StartsWith("ip:"))
            {
                name = name.Substring(3);
            }

            // Names already present are skipped, so the handler is attached at most once per asset
            // in this group.
            if (!Assets.ContainsKey(name))
            {
                var assetCacheInfo = m_ipAssetIndex.GetOrAddAsset(name, assetType);
                assetCacheInfo.StatusChanged.AddListener(AssetStatusChangedHandler);
                Assets.Add(name, assetCacheInfo);
            }
        }

        /// <summary>
        /// Keys on the asset's own Name. As in the name overload, a name already present is skipped
        /// without subscribing again.
        /// </summary>
        public void AddAsset(CachedAssetInfo assetCacheInfo)
        {
            // add's the assetCacheInfo if the asset is not already in the list
            var name = assetCacheInfo.Name;
            if (!Assets.ContainsKey(name))
            {
                assetCacheInfo.StatusChanged.AddListener(AssetStatusChangedHandler);
                Assets.Add(name, assetCacheInfo);
            }
        }

        /// <summary>
        /// The callback is registered before the busy check, so a caller arriving while a pass is
        /// running is still notified when that pass ends.
        /// </summary>
        public void LocallyVerify(Action<CacheAssetGroup> callback)
        {
            if (callback != null)
            {
                StatusChanged.AddOneTimeListener(callback);
            }

            if (Status == CacheAssetGroupStatus.GettingLocalStatus || Status == CacheAssetGroupStatus.GettingStatus || Status == CacheAssetGroupStatus.Updating)
            {
                Console.WriteLine("CacheAssetGroup already " + Status);
                return;
            }

            Status = CacheAssetGroupStatus.GettingLocalStatus;

            Stopwatch = Stopwatch.StartNew();

            // Counters from any earlier pass are cleared, so this pass's totals start at zero.
            m_pendingQueryItems.Clear();
            MissingLocalCount = 0;
            TotalSize = 0;
            UpdateSize = 0;

            ICacheManager cacheManager = Provider.Get<ICacheManager>();
            // Every asset is made pending before any request goes out. A cache manager that
            // reports synchronously would otherwise empty the set after the first asset and end
            // the pass early.
            foreach (var cacheAssetInfo in Assets.Values)
            {
                m_pendingQueryItems.Add(cacheAssetInfo);
            }

            foreach (var assetCacheInfo in Assets.Values)
            {
                cacheManager.LocallyVerifyAsset(IpId, assetCacheInfo, null);
            }

            // A group without assets gets no asset event, so its pass ends here.
            if (Assets.Count == 0)
            {
                Status = CacheAssetGroupStatus.LocallyVerified;
                StatusChanged.Dispatch(this);
            }
        }

        /// <summary>
        /// Unlike LocallyVerify, this may start while GettingLocalStatus, and it leaves
        /// MissingLocalCount as it was.
        /// </summary>
        public void QueryForUpdates(Action<CacheAssetGroup> callback)
        {
            if (callback != null)
            {
                StatusChanged.AddOneTimeListener(callback);
            }

            if (Status == CacheAssetGroupStatus.GettingStatus)
            {
                Console.WriteLine("CacheAssetGroup already GettingStatus");
                return;
            }

            if (Status == CacheAssetGroupStatus.Updating)
            {
                Console.WriteLine("CacheAssetGroup already Updating");
                return;
            }

            Status = CacheAssetGroupStatus.GettingStatus;

            Stopwatch = Stopwatch.StartNew();

            m_pendingQueryItems.Clear();
            TotalSize = 0;
            UpdateSize = 0;

            ICacheManager cacheManager = Provider.Get<ICacheManager>();
            foreach (var cacheAssetInfo in Assets.Values)
            {
                m_pendingQueryItems.Add(cacheAssetInfo);
            }
            foreach (var assetCacheInfo in Assets.Values)
            {
                cacheManager.UpdateAssetStatus(IpId, assetCacheInfo, null);
            }

            // As in LocallyVerify, an empty group finishes at once, here as Verified.
            if (Assets.Count == 0)
            {
                Status = CacheAssetGroupStatus.Verified;
                StatusChanged.Dispatch(this);
            }
        }

        /// <summary>
        /// A Verified group calls the callback straight away instead of registering it, since no
        /// pass would dispatch. Otherwise only assets whose status is UpdateAvailable are
        /// downloaded, so QueryForUpdates normally runs first to set those statuses.
        /// </summary>
        public void UpdateAssets(Action<CacheAssetGroup> callback)
        {
            if (Status == CacheAssetGroupStatus.Verified)
            {
                Console.WriteLine("CacheAssetGroup already Verified");
                callback.TryExecute(this);

                return; // True - already verified
            }
            if (callback != null)
            {
                StatusChanged.AddOneTimeListener(callback);
            }

            if (Status == CacheAssetGroupStatus.GettingStatus)
            {
                Console.WriteLine("CacheAssetGroup already GettingStatus");
                return;
            }

            if (Status == CacheAssetGroupStatus.Updating)
            {
                Console.WriteLine("CacheAssetGroup already Updating");
                return;
            }

            var previousStatus = Status;
            Status = CacheAssetGroupStatus.Updating;

            Stopwatch = Stopwatch.StartNew();

            m_pendingQueryItems.Clear();

            ICacheManager cacheManager = Provider.Get<ICacheManager>();
            // Only assets marked UpdateAvailable are downloaded. If none are, no handler call
            // finishes the pass, so it ends here with the status it had before.
            foreach (var assetCacheInfo in Assets.Values)
            {
                if (assetCacheInfo.Status == CacheAssetStatus.UpdateAvailable)
                {
                    m_pendingQueryItems.Add(assetCacheInfo);
                    cacheManager.UpdateAsset(IpId, assetCacheInfo, null);
                }
            }

            // The Status check covers the case where a synchronous report has already finished the
            // pass and changed Status; previousStatus is then not restored.
            if (Status == CacheAssetGroupStatus.Updating && m_pendingQueryItems.Count == 0)
            {
                Status = previousStatus;
                StatusChanged.Dispatch(this);
            }
        }

        /// <summary>
        /// Reports that arrive while no pass is running, under any other Status, are ignored.
        /// </summary>
        private void AssetStatusChangedHandler(CachedAssetInfo assetCacheInfo)
        {
            switch (Status)
            {
                case CacheAssetGroupStatus.GettingLocalStatus:
                    AssetStatusChangedWhileGettingLocalStatus(assetCacheInfo);
                    break;
                case CacheAssetGroupStatus.GettingStatus:
                    AssetStatusChangedWhileGettingStatus(assetCacheInfo);
                    break;
                case CacheAssetGroupStatus.Updating:
                    AssetStatusChangedWhileUpdating(assetCacheInfo);
                    break;
            }
        }

        /// <summary>
        /// In-progress statuses are skipped. Any other status, even an unexpected one, is logged
        /// but still counts as finished. Example: with 4 assets and one MissingLocally, the third
        /// report gives progress (4-1)/4 = 0.75, and the fourth ends the pass as MissingData.
        /// </summary>
        private void AssetStatusChangedWhileGettingLocalStatus(CachedAssetInfo assetCacheInfo)
        {
            if (assetCacheInfo.Status == CacheAssetStatus.NoStatus || assetCacheInfo.Status == CacheAssetStatus.GettingLocalStatus)
                return; // ignore these updates

            if (assetCacheInfo.Status != CacheAssetStatus.LocallyAvailable && assetCacheInfo.Status != CacheAssetStatus.MissingLocally)
            {
                Console.WriteLine("Invalid Query Status: {0} - should be LocallyAvailable or NotLocallyAvailable", assetCacheInfo.Status);
            }

            if (assetCacheInfo.Status == CacheAssetStatus.MissingLocally)
            {
                MissingLocalCount++;
            }

            m_pendingQueryItems.Remove(assetCacheInfo);
            // The float cast avoids integer division, which would report 0 until the last asset.
            ProgressIndicatorSignals.ReportProgress.Dispatch(this, (Assets.Count - m_pendingQueryItems.Count) / ((float)Assets.Count));
            if (m_pendingQueryItems.Count == 0)
            {
                Status = MissingLocalCount > 0 ? CacheAssetGroupStatus.MissingData : CacheAssetGroupStatus.LocallyVerified;
                Stopwatch.Stop();
                Console.WriteLine("Local Verification: {0} took {1}\n{2}", GroupTag, Stopwatch.Elapsed, ToString());
                StatusChanged.Dispatch(this);
            }
        }

        /// <summary>
        /// Local and in-progress statuses are ignored here. Only UpdateAvailable and Verified are
        /// expected, and any other status is logged yet still counted.
        /// </summary>
        private void AssetStatusChangedWhileGettingStatus(CachedAssetInfo assetCacheInfo)
        {
            if (assetCacheInfo.Status == CacheAssetStatus.NoStatus ||
                assetCacheInfo.Status == CacheAssetStatus.GettingUpdateStatus || 
                assetCacheInfo.Status == CacheAssetStatus.GettingLocalStatus ||
                assetCacheInfo.Status == CacheAssetStatus.LocallyAvailable ||
                assetCacheInfo.Status == CacheAssetStatus.MissingLocally)
            {
                return; // ignore these updates
            }

            if (assetCacheInfo.Status != CacheAssetStatus.UpdateAvailable && assetCacheInfo.Status != CacheAssetStatus.Verified)
            {
                Console.WriteLine("Invalid Query Status: {0} - should be UpdateAvailable or Verified", assetCacheInfo.Status);
            }

            // An asset shared with another group may report again; only its first report counts.
            if (!m_pendingQueryItems.Remove(assetCacheInfo))
            {
                return;
            }
            // Example: assets of 100 and 200 bytes, with the 100-byte one UpdateAvailable, end
            // with TotalSize 300, UpdateSize 100 and Status UpdateAvailable.
            TotalSize += assetCacheInfo.RemoteSize;
            if (assetCacheInfo.Status == CacheAssetStatus.UpdateAvailable)
            {
                UpdateSize += assetCacheInfo.RemoteSize;
            }

            ProgressIndicatorSignals.ReportProgress.Dispatch(this, (Assets.Count - m_pendingQueryItems.Count) / ((float)Assets.Count));
            if (m_pendingQueryItems.Count == 0)
            {
                Status = UpdateSize > 0 ? CacheAssetGroupStatus.UpdateAvailable : CacheAssetGroupStatus.Verified;
                Stopwatch.Stop();
                Console.WriteLine("QueryForUpdates: {0} took {1}\n{2}", GroupTag, Stopwatch.Elapsed, ToString());
                StatusChanged.Dispatch(this);
            }
        }

        /// <summary>
        /// Progress here is measured in bytes, not assets. With TotalSize 300 and UpdateSize 100 it
        /// reads (300-100)/300 ≈ 0.67 until the 100-byte asset verifies, then 1.0.
        /// </summary>
        private void AssetStatusChangedWhileUpdating(CachedAssetInfo assetCacheInfo)
        {
            if (assetCacheInfo.Status == CacheAssetStatus.Updating)
            {
                return;
            }

            // A final report other than Verified, such as Error, is logged and removed from
            // pending but leaves its bytes in UpdateSize, so the group can end UpdateAvailable.
            if (assetCacheInfo.Status != CacheAssetStatus.Verified)
            {
                Console.WriteLine("Invalid Query Status: {0} - should be StatusAvailable", assetCacheInfo.Status);
            }

            if (!m_pendingQueryItems.Remove(assetCacheInfo))
            {
                return;
            }
            if (assetCacheInfo.Status == CacheAssetStatus.Verified)
            {
                UpdateSize -= assetCacheInfo.RemoteSize;
            }

            ProgressIndicatorSignals.ReportProgress.Dispatch(this, (TotalSize - UpdateSize)/((float)TotalSize));
            if (m_pendingQueryItems.Count == 0)
            {
                Status = UpdateSize > 0 ? CacheAssetGroupStatus.UpdateAvailable : CacheAssetGroupStatus.Verified; // not really possible to become MissingData, only worked locally
                Stopwatch.Stop();
                Console.WriteLine("Updating Assets: {0} took {1}\n{2}", GroupTag, Stopwatch.Elapsed, ToString());
                StatusChanged.Dispatch(this);
            }
        }

        /// <summary>
        /// Format: IpId-GroupTag (TotalSize/UpdateSize) Status.
        /// </summary>
        public override string ToString()
        {
            return String.Format("QueryResults: {0}-{1} ({2}/{3}) Status: {4}", IpId, GroupTag, TotalSize, UpdateSize, Status);
        }
    }
}
