using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using AzureStorageClient.Shared;

namespace NortaTecAdventures.Tests.Azure
{
    /// <summary>
    /// Test double for the platform's web request: records what the storage clients build and
    /// answers at once with the next queued reply (status and body), as the wrapper contract says.
    /// </summary>
    public class RecordingWebRequest : IWebRequestWrapper
    {
        public static readonly List<RecordingWebRequest> Sent = new List<RecordingWebRequest>();
        public static readonly Queue<KeyValuePair<CallBackResult, string>> Replies = new Queue<KeyValuePair<CallBackResult, string>>();

        public string Url;
        public string Body;
        public string ContentType;
        public readonly Dictionary<string, string> Headers = new Dictionary<string, string>();

        public string Method { get; set; }
        public IWebProxy Proxy { get; set; }
        public string Accept { get { return GetHeader("Accept"); } set { AddHeader("Accept", value); } }
        public Uri RequestUri { get { return new Uri(Url); } }

        public static void Reset(params KeyValuePair<CallBackResult, string>[] replies)
        {
            Sent.Clear();
            Replies.Clear();
            foreach (var reply in replies)
            {
                Replies.Enqueue(reply);
            }
        }

        public IWebRequestWrapper Create(string url)
        {
            Url = url;
            Sent.Add(this);
            return this;
        }

        public void AddHeader(string key, string value) { Headers[key] = value; }
        public string GetHeader(string key) { return Headers.TryGetValue(key, out var value) ? value : string.Empty; }
        public void UploadString(string json, string contentType) { Body = json; ContentType = contentType; }
        public void UploadBytes(byte[] bytes, string contentType) { UploadString(Encoding.UTF8.GetString(bytes), contentType); }

        public void GetResponseAsync<T>(Action<IWebResponseWrapper, T> callback) where T : CallbackResponse, new()
        {
            var reply = Replies.Dequeue();
            var response = new T { Status = reply.Key };
            if (reply.Key != CallBackResult.Success)
            {
                response.Exception = new Exception(reply.Value);
            }
            callback(new Reply(reply.Value), response);
        }

        class Reply : IWebResponseWrapper
        {
            readonly string m_body;
            public Reply(string body) { m_body = body ?? string.Empty; }
            public Stream GetResponseStream() { return new MemoryStream(Encoding.UTF8.GetBytes(m_body)); }
            public void TryClose() { }
        }
    }
}
