using System;

namespace AzureStorageClient.Shared
{
    /// <summary>
    /// Result of a storage call; Exception is set whenever Status is not Success.
    /// </summary>
    public class CallbackResponse
    {
        public CallBackResult Status { get; set; }
        public Exception Exception { get; set; }
    }
}
