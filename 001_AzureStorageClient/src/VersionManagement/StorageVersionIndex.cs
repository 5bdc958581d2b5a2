/*
 * Adds to a version index row the name of the blob holding that version's file and the extension
 * used when the name is built.
 */
using AzureStorageClient.Shared;
using Newtonsoft.Json;

namespace AzureStorageClient.VersionManagement
{
    public class StorageVersionIndex : VersionIndex
    {
        public string StorageFilename;
        public string FileExtention;
    }
}
