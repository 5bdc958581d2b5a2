using System;
using NortaTec.Core.Signals;

namespace NortaTec.Adventures.Data.DataPersistance
{
    /// <summary>
    /// Represents the results of examining remote and local cache for a cached asset
    /// </summary>
    public class CachedAssetInfo
    {
        public string Name;                   // 'local' file path name
        public AssetType AssetType;
        public string LocalPath;
        public string RemotePath;

        /// <summary>
        /// Status only changes through SetStatus or SetErrorStatus, so every change dispatches
        /// StatusChanged.
        /// </summary>
        public CacheAssetStatus Status { get; private set; }
        public string ErrorMessage { get; private set; }

        public DateTime LocalDateTime;
        public DateTime RemoteDateTime;

        public int LocalSize;
        public int RemoteSize;

        public bool LocallyAvailable;           // true if we found the file locally
        public bool UpdateAvailable;            // true if we should re download from remote

        public Signal<CachedAssetInfo> StatusChanged = new Signal<CachedAssetInfo>();

        public CachedAssetInfo()
        {
            Status = CacheAssetStatus.Instantiated;
        }

        public void SetErrorStatus(string errorMessage)
        {
            ErrorMessage = errorMessage;
            SetStatus(CacheAssetStatus.Error);
        }

        public void SetStatus(CacheAssetStatus newStatus)
        {
            Status = newStatus;

            // ErrorMessage is kept only while in the Error state.
            if (Status != CacheAssetStatus.Error)
            {
                ErrorMessage = string.Empty;
            }

            // Reaching Verified clears the UpdateAvailable flag, so the two fields stay in
            // agreement.
            if (Status == CacheAssetStatus.Verified)
            {
                UpdateAvailable = false;
            }

            StatusChanged.Dispatch(this);
        }
    }


}
