using System;
using System.Net;

namespace AzureStorageClient.Shared
{
    /// <summary>
    /// A web request the storage clients fill and send. The response callback gets Success for
    /// any status below 400, NotFound for 404, Conflict for 409 and Error otherwise, with the
    /// Exception set; it gets the response wrapper in every case.
    /// </summary>
    public interface IWebRequestWrapper
    {
        string Method { get; set; }
        IWebProxy Proxy { get; set; }
        string Accept { get; set; }
        Uri RequestUri { get; }

        IWebRequestWrapper Create(string url);
        void AddHeader(string key, string value);
        string GetHeader(string key);
        void UploadString(string json, string contentType);
        void UploadBytes(byte[] bytes, string contentType);
        void GetResponseAsync<T>(Action<IWebResponseWrapper, T> callback) where T : CallbackResponse, new();
    }
}
