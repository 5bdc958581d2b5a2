/*
 * Implements IWebRequestWrapper over UnityWebRequest, touching the request only through actions
 * handed to the task manager's StartOnMain. Create must be called first: it fetches the task
 * manager and waits for the request to be built. Setters such as Method, AddHeader and UploadBytes
 * queue their work and return at once, raising m_lockCount until the queued action runs. Getters
 * queue a read and poll until a value appears or DefaultTimeoutMs passes. GetResponseAsync starts
 * a coroutine that waits for the lock count to reach zero, sends the request, and reports a
 * CallbackResponse whose status comes from the HTTP result.
 */
using AzureStorageClient.Storage;
using AzureStorageClient.Shared;
using NortaTec.Core.Threading.Interfaces;
using NortaTec.Core.Services;
using NortaTec.Core.ErrorHandling;
using UnityEngine.Networking;
using System;
using System.Text;
using System.Net;
using System.Threading;
using System.Collections;
using NortaTec.Core.ErrorHandling.Signals;
using AzureStorageClient.VersionManagement;

public class UnityWebRequestWrapper : IWebRequestWrapper
{
    /// <summary>
    /// Used by every polling wait; 60000 ms is one minute.
    /// </summary>
    public static int DefaultTimeoutMs = 60000;

    private UnityWebRequest m_unityWebRequest;
    private UnityTaskManager m_taskManager;

    /// <summary>
    /// Number of queued main-thread actions not yet finished; the send coroutine waits while it is
    /// above zero. It changes only through Interlocked.
    /// </summary>
    private int m_lockCount;

    public string Method
    {
        get { return m_unityWebRequest.method; }
        set
        {
            // Raised before queuing and lowered inside the action, so a send cannot start between
            // the set call and the change taking effect.
            IncrementLock();

            m_taskManager.StartOnMain(() =>
            {
                m_unityWebRequest.method = value;
                DecrementLock();
            });
        }
    }

    public IWebProxy Proxy { get; set; }

    public string Accept
    {
        get { return GetHeader(Globals.Accept); }
        set { AddHeader(Globals.Accept, value); }
    }

    public Uri RequestUri
    {
        get
        {
            try
            {
                string url = null;
                // The queued read does not lower the count; both exit paths below do that after
                // the wait.
                IncrementLock();
                m_taskManager.StartOnMain(() =>
                {
                    url = m_unityWebRequest.url;
                });

                // url starts as null, so the poll ends once the main-thread read has stored the
                // request URL.
                if (!Utils.RetryUntilSuccessOrTimeout(() => url != null, DefaultTimeoutMs))
                {
                    DecrementLock();
                    throw new TimeoutException("Timeout attempting to get Url");
                }

                DecrementLock();
                return new Uri(url);
            }
            catch (UriFormatException ex)
            {
                ErrorSignals.LogError.Dispatch(new ErrorLog("invalid uri : " + ex.Message, "UnityWebRequestWrapper", "RequestUri", ex));
                // A malformed URL is logged and yields null; other failures, including the
                // timeout, are logged and rethrown.
                return null;
            }
            catch (Exception ex)
            {
                ErrorSignals.LogError.Dispatch(new ErrorLog(ex.Message, "UnityWebRequestWrapper", "RequestUri", ex));
                throw ex;
            }
        }
    }

    public IWebRequestWrapper Create(string url)
    {
        // Assumes the registered ITaskManager is a UnityTaskManager; every later call uses this
        // field, so Create must run first.
        m_taskManager = Provider.Get<ITaskManager>() as UnityTaskManager;
        m_taskManager.StartOnMain(() =>
        {
            m_unityWebRequest = new UnityWebRequest(url);
            // A buffer download handler is attached up front so the response body can later be
            // read as bytes or text.
            m_unityWebRequest.downloadHandler = new DownloadHandlerBuffer();
        });

        // Waits until the main thread has assigned the request; past DefaultTimeoutMs the timeout
        // is logged and thrown.
        if (!Utils.RetryUntilSuccessOrTimeout(() => m_unityWebRequest != null, DefaultTimeoutMs))
        {
            var timeout = new TimeoutException("Timeout attempting to create UnityWebRequest");
            ErrorSignals.LogError.Dispatch(new ErrorLog(timeout.Message, "UnityWebRequestWrapper", "createhttprequest", timeout));
            throw timeout;
        }
        return this;
    }

    public void AddHeader(string key, string value)
    {
        try
        {
            IncrementLock();
            // Returns before the header is set; the raised lock keeps the send waiting until it
            // is.
            m_taskManager.StartOnMain(() =>
            {
                m_unityWebRequest.SetRequestHeader(key, value);
                DecrementLock();
            });
        }
        catch (Exception ex)
        {
            ErrorSignals.LogError.Dispatch(new ErrorLog(ex.Message, "UnityWebRequestWrapper", "AddHeaderCreateHtttpRequest", ex));
            throw ex;
        }
    }

    public string GetHeader(string key)
    {
        string value = null;
        IncrementLock();

        m_taskManager.StartOnMain(() =>
        {
            // A missing header becomes an empty string, so the poll below, which waits for
            // non-null, still finishes.
            value = m_unityWebRequest.GetRequestHeader(key) ?? string.Empty;
        });

        if (!Utils.RetryUntilSuccessOrTimeout(() => value != null, DefaultTimeoutMs))
        {
            DecrementLock();
            var timeout = new TimeoutException("Timeout attempting to Get Header: " + key);
            ErrorSignals.LogError.Dispatch(new ErrorLog(timeout.Message, "UnityWebRequestWrapper", "GetHeader", timeout));
            throw timeout;
        }

        DecrementLock();
        return value;
    }

    public void UploadString(string json, string contentType)
    {
        try
        {
            // Encodes as UTF-8 and then takes the same path as raw bytes.
            var bytes = Encoding.UTF8.GetBytes(json);
            UploadBytes(bytes, contentType);
        }
        catch (Exception ex)
        {
            ErrorSignals.LogError.Dispatch(new ErrorLog(ex.Message, "UnityWebRequestWrapper", "UploadStringCreateHttp", ex));
            throw ex;
        }
    }

    public void UploadBytes(byte[] bytes, string contentType)
    {
        IncrementLock();

        m_taskManager.StartOnMain(() =>
        {
            var uploadHandler = new UploadHandlerRaw(bytes);
            uploadHandler.contentType = contentType;

            m_unityWebRequest.uploadHandler = uploadHandler;
            // The content type goes both on the upload handler and onto the request as a header.
            m_unityWebRequest.SetRequestHeader(Globals.Content_Type, contentType);
            DecrementLock();
        });
    }

    public void GetResponseAsync<T>(Action<IWebResponseWrapper, T> callback) where T : CallbackResponse, new()
    {
        try
        {
            // Resolves the task manager again and runs the coroutine on it.
            var taskManager = Provider.Get<ITaskManager>() as UnityTaskManager;
            taskManager.StartCoroutine(GetResponseAsyncCoroutine(callback));
        }
        catch (Exception ex)
        {
            ErrorSignals.LogError.Dispatch(new ErrorLog(ex.Message, "UnityWebRequestWrapper", "GetResponseAsyncCreateHttp", ex));
            throw ex;
        }
    }

    private IEnumerator GetResponseAsyncCoroutine<T>(Action<IWebResponseWrapper, T> callback) where T : CallbackResponse, new()
    {
        // Yielding one frame at a time lets every queued method, header and upload change run
        // before the request is sent.
        while (m_lockCount > 0)
        {
            yield return null;
        }

        yield return m_unityWebRequest.Send();

        var response = new T();
        // Failure is checked first; on success the status is set to Success only when a download
        // handler exists, otherwise the new T keeps its default status.
        if (IsWWWError(m_unityWebRequest))
        {
            BuildResponseObjectOnFailure(response);
        }
        else if (m_unityWebRequest.downloadHandler != null)
        {
            response.Status = CallBackResult.Success;
        }

        // The callback runs inside the coroutine and receives a response wrapper over the same
        // request object.
        callback(new UnityWebResponseWrapper(m_unityWebRequest), response);
    }

    private void BuildResponseObjectOnFailure(CallbackResponse callbackResponse)
    {
        // Example: a 409 with no Unity error string and the body "busy" yields Conflict with the
        // exception message "busy"; a 500 with no error and an empty body yields Error with
        // Globals.ErrorOccurred.
        if (m_unityWebRequest.responseCode == 404)
        {
            callbackResponse.Status = CallBackResult.NotFound;
        }
        else if (m_unityWebRequest.responseCode == 409)
        {
            callbackResponse.Status = CallBackResult.Conflict;
        }
        else
        {
            callbackResponse.Status = CallBackResult.Error;
        }

        var errorString = m_unityWebRequest.error;

        // The message falls back first to the response body text, then to a generic message.
        if (errorString == null && m_unityWebRequest.downloadHandler != null && !string.IsNullOrEmpty(m_unityWebRequest.downloadHandler.text))
        {
            errorString = m_unityWebRequest.downloadHandler.text;
        }
        else if (errorString == null)
        {
            errorString = Globals.ErrorOccurred;
        }

        var ex = new Exception(errorString);
        callbackResponse.Exception = ex;
        ErrorSignals.LogError.Dispatch(new ErrorLog(errorString, "UnityWebRequestWrapper", "BuildResponseObjectOnFailure", ex));
    }


    private static bool IsWWWError(UnityWebRequest www)
    {
        // Any network error, or any status from 400 through 511, counts as failure; 2xx and 3xx
        // codes pass.
        return www.isNetworkError
        || (www.responseCode >= 400 && www.responseCode <= 511);
    }


    private void IncrementLock()
    {
        Interlocked.Increment(ref m_lockCount);
    }

    private void DecrementLock()
    {
        Interlocked.Decrement(ref m_lockCount);
    }
}
