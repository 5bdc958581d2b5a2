/*
 * Response given to each storage callback, which calls TryClose after any reading of the stream.
 */
using System.IO;

namespace AzureStorageClient.Shared
{
    public interface IWebResponseWrapper
    {
        Stream GetResponseStream();
        void TryClose();
    }
}
