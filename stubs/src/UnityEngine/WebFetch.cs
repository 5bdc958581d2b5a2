// Part of the UnityEngine stand-in (not a Unity API): the real HTTP and file reads behind
// UnityWebRequest and WWW. Only this machine is reached: a request to any other host fails as
// a network error, so no run calls out.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    internal static class WebFetch
    {
        internal class Result
        {
            public long StatusCode;
            public byte[] Body;
            public string Error;
            public Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        }

        private static readonly HttpClient m_client = new HttpClient(new SocketsHttpHandler { UseProxy = false });

        private static readonly HashSet<string> m_contentHeaders = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "Content-Type", "Content-MD5", "Content-Encoding", "Content-Language", "Content-Disposition", "Content-Range", "Expires", "Last-Modified"
        };

        /// <summary>Content-Type comes from the headers, else from contentType. Never throws: failures are in Error.</summary>
        internal static async Task<Result> Fetch(string url, string method, IEnumerable<KeyValuePair<string, string>> headers, byte[] body, string contentType)
        {
            try
            {
                Uri uri = new Uri(url);
                if (uri.IsFile)
                {
                    return new Result { Body = await File.ReadAllBytesAsync(uri.LocalPath).ConfigureAwait(false) };
                }
                if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps)
                {
                    return Failure("Unsupported protocol: " + uri.Scheme);
                }
                if (!IsLocal(uri))
                {
                    return Failure("Cannot resolve destination host (the stand-in reaches only this machine): " + uri.Host);
                }
                using (var request = new HttpRequestMessage(new HttpMethod(method), uri))
                {
                    var contentHeaders = new List<KeyValuePair<string, string>>();
                    foreach (KeyValuePair<string, string> header in headers)
                    {
                        if (m_contentHeaders.Contains(header.Key))
                        {
                            contentHeaders.Add(header);
                        }
                        else if (!string.Equals(header.Key, "Content-Length", StringComparison.OrdinalIgnoreCase))
                        {
                            request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                        }
                    }
                    if (body != null || contentHeaders.Count > 0)
                    {
                        request.Content = new ByteArrayContent(body ?? new byte[0]);
                        if (!string.IsNullOrEmpty(contentType))
                        {
                            request.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
                        }
                        foreach (KeyValuePair<string, string> header in contentHeaders)
                        {
                            request.Content.Headers.Remove(header.Key);
                            request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                        }
                    }
                    using (HttpResponseMessage response = await m_client.SendAsync(request).ConfigureAwait(false))
                    {
                        var result = new Result
                        {
                            StatusCode = (long)response.StatusCode,
                            Body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false)
                        };
                        foreach (KeyValuePair<string, IEnumerable<string>> header in response.Headers.Concat(response.Content.Headers))
                        {
                            result.Headers[header.Key] = string.Join(", ", header.Value);
                        }
                        return result;
                    }
                }
            }
            catch (Exception ex)
            {
                return Failure(ex.Message);
            }
        }

        private static Result Failure(string error)
        {
            return new Result { Body = new byte[0], Error = error };
        }

        private static bool IsLocal(Uri uri)
        {
            IPAddress address;
            return uri.IsLoopback || (IPAddress.TryParse(uri.Host.Trim('[', ']'), out address) && IPAddress.IsLoopback(address));
        }
    }
}
