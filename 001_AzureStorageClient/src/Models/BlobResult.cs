/*
 * One Blob entry of a List Blobs reply: its name and properties.
 */
namespace AzureStorageClient.Models
{
    public class BlobResult
    {
        public string Name { get; set; }
        public BlobProperties Properties { get; set; }
    }
}
