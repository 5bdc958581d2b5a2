using System;
using AzureStorageClient.Shared;

namespace AzureStorageClient.Storage
{
    /// <summary>
    /// The storage account every blob and table request goes through; requests built here carry
    /// the account's SAS, so callers add no authorization of their own.
    /// </summary>
    public interface IStorageServiceClient
    {
        string AccountName { get; }

        IWebRequestWrapper BuildStorageWebRequest(string url, HttpMethod method);
        void SendWebRequest<T>(string url, HttpMethod method, Action<IWebResponseWrapper, T> callback) where T : CallbackResponse, new();
    }
}
