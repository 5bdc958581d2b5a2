namespace Assets.Scripts
{
    /// <summary>
    /// The one storage client shared through Instance: the storage client over Unity web requests.
    /// </summary>
    public static class StorageServiceClient
    {
        public static readonly AzureStorageClient.Storage.StorageServiceClient<UnityWebRequestWrapper> Instance =
            new AzureStorageClient.Storage.StorageServiceClient<UnityWebRequestWrapper>();
    }
}
