using System;
using AzureStorageClient.Shared;

namespace AzureStorageClient.Storage
{
    /// <summary>
    /// A storage account reached with a shared access signature; TWrapper is the web request
    /// type the platform sends with.
    /// </summary>
    public class StorageServiceClient<TWrapper> : IStorageServiceClient where TWrapper : IWebRequestWrapper, new()
    {
        string m_sasToken;

        public string AccountName { get; private set; }

        public StorageServiceClient<TWrapper> SetAccountName(string accountName)
        {
            AccountName = accountName;
            return this;
        }

        /// <summary>
        /// Takes the token with or without its leading "?".
        /// </summary>
        public StorageServiceClient<TWrapper> SetSASToken(string sasToken)
        {
            m_sasToken = sasToken == null ? null : sasToken.TrimStart('?');
            return this;
        }

        /// <summary>
        /// Appends the SAS to the URL's query ("?" or "&") and sets the upper-case verb.
        /// </summary>
        public IWebRequestWrapper BuildStorageWebRequest(string url, HttpMethod method)
        {
            if (!string.IsNullOrEmpty(m_sasToken))
            {
                url = url + (url.Contains("?") ? "&" : "?") + m_sasToken;
            }

            var request = new TWrapper().Create(url);
            request.Method = method.ToString().ToUpperInvariant();
            return request;
        }

        public void SendWebRequest<T>(string url, HttpMethod method, Action<IWebResponseWrapper, T> callback) where T : CallbackResponse, new()
        {
            BuildStorageWebRequest(url, method).GetResponseAsync<T>(callback);
        }
    }
}
