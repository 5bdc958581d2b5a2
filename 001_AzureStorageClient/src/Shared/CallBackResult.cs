namespace AzureStorageClient.Shared
{
    /// <summary>
    /// Outcome of a storage call. None is the default and is not a success. ResourceExists is the
    /// same value as Conflict: the service answers 409 when a container or table already exists.
    /// </summary>
    public enum CallBackResult
    {
        None = 0,
        Success,
        Failure,
        Error,
        NotFound,
        Conflict,
        ResourceExists = Conflict
    }
}
