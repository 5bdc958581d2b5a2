/*
 * Storage request verbs; each name is sent upper-cased, e.g. Delete as DELETE.
 */
namespace AzureStorageClient.Shared
{
    public enum HttpMethod
    {
        Get,
        Put,
        Post,
        Delete
    }
}
