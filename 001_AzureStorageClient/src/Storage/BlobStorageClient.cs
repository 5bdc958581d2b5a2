/*
 * Wraps Azure Blob service REST calls for one storage account: creating a container, listing
 * containers or blobs, and reading, uploading or deleting a single blob. Each method builds a URL
 * from the account endpoint stored by SetStorageService and hands it to the IStorageServiceClient.
 * Nothing is returned directly; the outcome reaches the caller's callback, which each response
 * handler invokes after closing the response. SetStorageService must run first, since every other
 * method reads m_url and m_storageService.
 */
using System;
using AzureStorageClient.Shared;
using AzureStorageClient.Models;
using System.IO;

namespace AzureStorageClient.Storage
{
    public class BlobStorageClient
    {
        private IStorageServiceClient m_storageService;
        /// <summary>
        /// Container and blob paths are appended directly to this value, e.g. m_url + "docs" +
        /// "?restype=container", with no slash inserted between them.
        /// </summary>
        string m_url;

        /// <summary>
        /// Stores the service and formats the account endpoint from Globals.BlobEndpointFormat and
        /// its AccountName. Returns this so construction and setup chain in one expression, as
        /// StorageVersionManager does.
        /// </summary>
        public BlobStorageClient SetStorageService(IStorageServiceClient storageService)
        {
            m_storageService = storageService;
            m_url = string.Format(
                  Globals.BlobEndpointFormat,
                  m_storageService.AccountName
                  );
            return this;
        }

        /// <summary>
        /// PUT with restype=container is the Blob service's Create Container call. A ResourceExists
        /// status is rewritten to Success before the callback, so callers see the same outcome
        /// whether the container was made now or earlier. Other failure statuses pass through
        /// unchanged. The "already exists" line is written even when Globals.DebugFlag is off.
        /// </summary>
        public void CreateContainerIfNotExists(string container, Action<CallbackResponse> onCreateContainerCompleted)
        {
            string currentUrl = string.Format("{0}{1}?restype=container", m_url, container);

            m_storageService.SendWebRequest<CallbackResponse>(currentUrl, HttpMethod.Put,
                (response, callbackResponse) =>
                {
                    if (callbackResponse.Status == CallBackResult.Success)
                    {
                        if (Globals.DebugFlag)
                        {
                            System.Diagnostics.Debug.WriteLine("successfully created container");
                        }
                    }
                    else
                    {
                        if (callbackResponse.Status == CallBackResult.ResourceExists)
                        {
                            System.Diagnostics.Debug.WriteLine("container already exists");
                            callbackResponse.Status = CallBackResult.Success;
                        }
                    }

                    response.TryClose();
                    onCreateContainerCompleted(callbackResponse);
                });
        }

        /// <summary>
        /// A GET with comp=list at the account root lists containers. Only a Success response is
        /// parsed: the whole body is read as a string and deserialized into ContainerResults. A
        /// read or parse exception is stored on the response and turns its status to Failure. On
        /// every path the response is closed before the callback runs.
        /// </summary>
        public void ListContainers(Action<CallbackResponse<ContainerResults>> callback)
        {
            string currentUrl = string.Format("{0}?comp=list", m_url);

            m_storageService.SendWebRequest<CallbackResponse<ContainerResults>>(currentUrl, HttpMethod.Get,
                (response, callbackResponse) =>
                {
                    try
                    {
                        if (callbackResponse.Status == CallBackResult.Success)
                        {
                            string xml = string.Empty;
                            using (StreamReader sr = new StreamReader(response.GetResponseStream()))
                            {
                                xml = sr.ReadToEnd();
                            }
                            callbackResponse.Result = XMLHelper.FromXml<ContainerResults>(xml);
                            callbackResponse.Status = CallBackResult.Success;
                        }
                    }
                    catch (Exception ex)
                    {
                        callbackResponse.Exception = ex;
                        callbackResponse.Status = CallBackResult.Failure;
                    }
                    response.TryClose();
                    callback(callbackResponse);
                });
        }

        /// <summary>
        /// restype=container&amp;comp=list lists the blobs of one container. Parsing and error
        /// handling follow ListContainers, deserializing into BlobResults instead.
        /// </summary>
        public void ListBlobs(string container, Action<CallbackResponse<BlobResults>> callback)
        {
            string currentUrl = string.Format("{0}{1}?restype=container&comp=list", m_url, container);

            m_storageService.SendWebRequest<CallbackResponse<BlobResults>>(currentUrl, HttpMethod.Get,
                (response, callbackResponse) =>
                {
                    try
                    {
                        if (callbackResponse.Status == CallBackResult.Success)
                        {
                            string xml = string.Empty;
                            using (StreamReader sr = new StreamReader(response.GetResponseStream()))
                            {
                                xml = sr.ReadToEnd();
                            }
                            callbackResponse.Result = XMLHelper.FromXml<BlobResults>(xml);
                            callbackResponse.Status = CallBackResult.Success;
                        }
                    }
                    catch (Exception ex)
                    {
                        callbackResponse.Exception = ex;
                        callbackResponse.Status = CallBackResult.Failure;
                    }
                    response.TryClose();
                    callback(callbackResponse);
                });
        }
        /// <summary>
        /// Joins resourcePath and filename with a slash, so "docs" and "a.pdf" give m_url +
        /// "docs/a.pdf". An empty resourcePath leaves just the filename, and a null one throws on
        /// .Length. The body is read into Result only on Success; on failure Result is not filled
        /// here.
        /// </summary>
        public void GetBinaryBlob(string resourcePath, string filename, Action<CallbackResponse<byte[]>> callback)
        {
            var blobPath = (resourcePath.Length > 0) ? resourcePath + "/" + filename : filename;
            string currentUrl = string.Format("{0}{1}", m_url, blobPath);

            var requestWrapper = m_storageService.BuildStorageWebRequest(currentUrl, HttpMethod.Get);

            requestWrapper.GetResponseAsync<CallbackResponse<byte[]>>(
                (response, result) =>
                {
                    if (result.Status == CallBackResult.Success)
                    {
                        result.Result = Utilities.ReadAllBytes(response.GetResponseStream());
                    }

                    response.TryClose();
                    callback(result);
                });
        }
        /// <summary>
        /// Uploads the bytes as a block blob. The Put Blob call requires x-ms-blob-type, and
        /// x-ms-blob-content-disposition stores a Content-Disposition naming the file that later
        /// reads of the blob return. Headers and body are attached before GetResponseAsync starts
        /// the request. The status reaches the callback unchanged.
        /// </summary>
        public void PutBinaryBlob(byte[] bytes, string resourcePath, string filename, Action<CallbackResponse> callback)
        {
            string blobPath;

            if (resourcePath.Length > 0)
            {
                blobPath = resourcePath + "/" + filename;
            }
            else
            {
                blobPath = filename;
            }

            string currentUrl = string.Format("{0}{1}", m_url, blobPath);


            var requestWrapper = m_storageService.BuildStorageWebRequest(currentUrl, HttpMethod.Put);
            requestWrapper.AddHeader("x-ms-blob-content-disposition", string.Format("attachment; filename=\"{0}\"", filename));
            requestWrapper.AddHeader("x-ms-blob-type", "BlockBlob");

            requestWrapper.UploadBytes(bytes, Globals.ApplicationOctetStream);
            System.Diagnostics.Trace.TraceInformation("Begin Put Binary Blob: " + currentUrl);
            requestWrapper.GetResponseAsync<CallbackResponse>(
                (response, result) =>
                {
                    System.Diagnostics.Trace.TraceInformation("Complete Put Binary Blob: " + result.Status); 
                    response.TryClose();
                    callback(result);
                });
        }

        /// <summary>
        /// Sends DELETE for the same path form as GetBinaryBlob and passes the service's status
        /// straight to the callback.
        /// </summary>
        public void DeleteBlob(string resourcePath, string filename, Action<CallbackResponse> callback)
        {
            var blobPath = (resourcePath.Length > 0) ? resourcePath + "/" + filename : filename;
            string currentUrl = string.Format("{0}{1}", m_url, blobPath);

            m_storageService.SendWebRequest<CallbackResponse>(currentUrl, HttpMethod.Delete,
                (response, callbackResponse) =>
                {
                    response.TryClose();
                    callback(callbackResponse);
                });
        }
    }
}
