/*
 * Adds the blob container name and the wait limits, in milliseconds, for container creation and
 * file read, write and delete. Each default of 60000 allows up to 60 one-second checks.
 */
namespace AzureStorageClient.VersionManagement
{
    public class StorageVersionManagerConfig : VersionManagerConfig
    {
        public string StorageContainerName;

        public int ContainerCreationTimeoutMs = 60000;
        public int StorageFileReadTimeoutMs = 60000;
        public int StorageFileWriteTimeoutMs = 60000;
        public int StorageFileDeleteTimeoutMs = 60000;
    }
}
