namespace NortaTec.Adventures.Data.DataPersistance
{
    /// <summary>
    /// State of one cached asset. VerifiedValid means found locally; Success and
    /// VerifiedFromRemote mean checked against the remote copy.
    /// </summary>
    public enum CacheAssetStatus
    {
        NoStatus = 0,
        Instantiated,
        Remote,
        GettingLocalStatus,
        LocallyAvailable,
        MissingLocally,
        GettingUpdateStatus,
        UpdateAvailable,
        Updating,
        Verified,
        Error,

        VerifiedValid = LocallyAvailable,
        RequireUpdate = UpdateAvailable,
        VerifiedFromRemote = Verified,
        Success = Verified
    }
}
