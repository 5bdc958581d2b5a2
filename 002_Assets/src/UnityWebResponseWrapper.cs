/*
 * Exposes a finished UnityWebRequest as IWebResponseWrapper. GetResponseStream wraps the
 * downloaded bytes in a MemoryStream, and TryClose disposes that stream, if one was made, and then
 * the request itself.
 */
using AzureStorageClient.Storage;
using AzureStorageClient.Shared;
using NortaTec.Core.Threading.Interfaces;
using NortaTec.Core.Services;
using NortaTec.Core.ErrorHandling;
using UnityEngine.Networking;
using System.IO;
using NortaTec.Core.ErrorHandling.Signals;
using AzureStorageClient.VersionManagement;

public class UnityWebResponseWrapper : IWebResponseWrapper
{
    private UnityWebRequest m_unityWebRequest;
    private MemoryStream m_responseStream;

    public UnityWebResponseWrapper(UnityWebRequest webRequest)
    {
        m_unityWebRequest = webRequest;
    }

    public Stream GetResponseStream()
    {
        // Each call makes a new stream over the same buffer; only the most recent one is kept for
        // TryClose.
        m_responseStream = new MemoryStream(m_unityWebRequest.downloadHandler.data);
        return m_responseStream;
    }

    public void TryClose()
    {
        if (m_responseStream != null)
        {
            m_responseStream.Dispose();
        }

        m_unityWebRequest.Dispose();
    }
}
