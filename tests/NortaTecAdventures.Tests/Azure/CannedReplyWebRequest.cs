using System;
using System.IO;
using System.Net;
using System.Text;
using AzureStorageClient.Shared;

namespace NortaTecAdventures.Tests.Azure
{
    /// <summary>
    /// Test double for the platform's web request: sends nothing and answers at once with the reply
    /// body given to Reset, with Success, as the wrapper contract says; it counts the replies closed.
    /// </summary>
    public class CannedReplyWebRequest : IWebRequestWrapper
    {
        private static string m_reply;

        private string m_url;

        public string Method { get; set; }
        public IWebProxy Proxy { get; set; }
        public string Accept { get; set; }
        public Uri RequestUri { get { return new Uri(m_url); } }
        public static int Closed { get; private set; }

        public static void Reset(string reply)
        {
            m_reply = reply;
            Closed = 0;
        }

        public IWebRequestWrapper Create(string url)
        {
            m_url = url;
            return this;
        }

        public void AddHeader(string key, string value) { }
        public string GetHeader(string key) { return string.Empty; }
        public void UploadString(string json, string contentType) { }
        public void UploadBytes(byte[] bytes, string contentType) { }

        public void GetResponseAsync<T>(Action<IWebResponseWrapper, T> callback) where T : CallbackResponse, new()
        {
            callback(new Reply(m_reply), new T { Status = CallBackResult.Success });
        }

        class Reply : IWebResponseWrapper
        {
            readonly string m_body;
            public Reply(string body) { m_body = body; }
            public Stream GetResponseStream() { return new MemoryStream(Encoding.UTF8.GetBytes(m_body)); }
            public void TryClose() { Closed++; }
        }
    }
}
