namespace NortaTec.Adventures.Data.DataPersistance
{
    /// <summary>
    /// State of a group of cached assets. Unverified means all found locally but not checked
    /// against the remote copy.
    /// </summary>
    public enum CacheAssetGroupStatus
    {
        NoStatus = 0,
        GettingLocalStatus,
        LocallyVerified,
        MissingData,
        GettingStatus,
        UpdateAvailable,
        Updating,
        Verified,

        Unverified = LocallyVerified,
        RequireUpdate = UpdateAvailable,
        DownloadNeeded = UpdateAvailable,
        VerifiedFromRemote = Verified
    }
}
