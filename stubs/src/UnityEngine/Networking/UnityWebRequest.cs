// Stand-in for UnityEngine.Networking.UnityWebRequest (Unity 2017 API): a real request through
// HttpClient (http to this machine only) or a file read (file://). Send() starts it on a worker
// thread and returns an AsyncOperation that is done once the whole response is read. HTTP error
// codes leave error null (the body holds the server's text); a failed connection sets
// isNetworkError, error, and responseCode 0.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        private readonly List<KeyValuePair<string, string>> m_headers = new List<KeyValuePair<string, string>>();
        private Dictionary<string, string> m_responseHeaders;

        public UnityWebRequest(string url)
        {
            this.url = url;
            method = "GET";
        }

        public string url { get; set; }

        public string method { get; set; }

        public UploadHandler uploadHandler { get; set; }

        public DownloadHandler downloadHandler { get; set; }

        public long responseCode { get; private set; }

        public bool isNetworkError { get; private set; }

        public string error { get; private set; }

        /// <summary>Replaces an earlier value of the same header.</summary>
        public void SetRequestHeader(string name, string value)
        {
            m_headers.RemoveAll(h => string.Equals(h.Key, name, StringComparison.OrdinalIgnoreCase));
            m_headers.Add(new KeyValuePair<string, string>(name, value));
        }

        /// <summary>Null when the header is not set.</summary>
        public string GetRequestHeader(string name)
        {
            foreach (KeyValuePair<string, string> header in m_headers)
            {
                if (string.Equals(header.Key, name, StringComparison.OrdinalIgnoreCase))
                {
                    return header.Value;
                }
            }
            return null;
        }

        /// <summary>Null when the response has no such header (or has not arrived).</summary>
        public string GetResponseHeader(string name)
        {
            string value;
            return m_responseHeaders != null && m_responseHeaders.TryGetValue(name, out value) ? value : null;
        }

        public AsyncOperation Send()
        {
            var operation = new AsyncOperation();
            var headers = m_headers.ToArray();
            byte[] body = uploadHandler == null ? null : uploadHandler.data;
            string contentType = uploadHandler == null ? null : uploadHandler.contentType;
            string requestUrl = url;
            string requestMethod = method;
            Task.Run(async () =>
            {
                WebFetch.Result result = await WebFetch.Fetch(requestUrl, requestMethod, headers, body, contentType).ConfigureAwait(false);
                responseCode = result.StatusCode;
                isNetworkError = result.Error != null;
                error = result.Error;
                m_responseHeaders = result.Headers;
                if (downloadHandler != null)
                {
                    downloadHandler.m_data = result.Body;
                }
                operation.SetDone();
            });
            return operation;
        }

        public void Dispose()
        {
        }
    }
}
