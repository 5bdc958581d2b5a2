/*
 * Extends the table-backed version manager so each version also has a file kept as a blob, in one
 * container named by the config. Saving uploads the bytes first under a generated name, then
 * records that name on the index and writes the index through the base class. If the index write
 * throws, the blob is deleted again. Each blocking method calls a callback-based BlobStorageClient
 * method, captures the response in a local and polls with Utils.RetryUntilSuccessOrTimeout until
 * it arrives or the configured timeout passes. The Async variants run the blocking method on the
 * thread pool and turn exceptions into Failure responses.
 */
using System;
using AzureStorageClient.Shared;
using Newtonsoft.Json;
using System.Security.Cryptography;
using System.IO;
using Newtonsoft.Json.Linq;
using AzureStorageClient.Storage;
using AzureStorageClient.Models;
using System.Threading;
using System.Diagnostics;

namespace AzureStorageClient.VersionManagement
{
    public class StorageVersionManager<T> : VersionManager<T> where T : StorageVersionIndex
    {
        StorageVersionManagerConfig m_config;
        protected BlobStorageClient BlobStorage { get; private set; }

        public StorageVersionManager(StorageVersionManagerConfig config) :
            base(config)
        {
            m_config = config;
        }

        /// <summary>
        /// Base setup runs first so StorageService is set before BlobStorage is built from it. The
        /// table check and the container check are both queued on the thread pool, so this returns
        /// without waiting for either; file operations need BlobStorage, so this must be called
        /// before them.
        /// </summary>
        public override void SetStorageService(IStorageServiceClient storageService)
        {
            base.SetStorageService(storageService);
            BlobStorage = new BlobStorageClient().SetStorageService(StorageService);
            VerifyStorageContainer();
        }

        /// <summary>
        /// Creates the container in the background and only traces the outcome; no failure here
        /// reaches a caller. A timeout is turned into a synthetic Failure response so one status
        /// check handles both cases.
        /// </summary>
        void VerifyStorageContainer()
        {
            ThreadPool.QueueUserWorkItem(
                _ =>
                {
                    CallbackResponse response = null;
                    BlobStorage.CreateContainerIfNotExists(m_config.StorageContainerName,
                        r => response = r);

                    if (!Utils.RetryUntilSuccessOrTimeout(() => response != null, m_config.ContainerCreationTimeoutMs))
                    {
                        response = new CallbackResponse();
                        response.Exception = new TimeoutException("Timout verifying storage container");
                        response.Status = CallBackResult.Failure;
                        Trace.TraceError(response.Exception.Message);
                    }

                    if (response.Status != CallBackResult.Success)
                    {
                        Trace.TraceError("Unable to Create Storage Container: " + m_config.StorageContainerName, response.Exception);
                    }

                    Trace.TraceInformation("Storage Container Verified: " + m_config.StorageContainerName);
                });
        }

        /// <summary>
        /// The blob is uploaded before the index is written, so an upload failure or timeout throws
        /// from UploadStorageFile before any table row changes.
        /// </summary>
        public T InsertOrUpdateIndex(T index, byte[] storageFile)
        {
            // Blob name is the lowercased id plus a UTC timestamp to the millisecond, e.g. id "Doc1"
            // at 2024-03-05 14:07:09.250 UTC gives "doc1_240305140709250"; only two uploads of one id
            // within the same millisecond would get the same name.
            var storageFilename = string.Format("{0}_{1:yyMMddHHmmssfff}", index.Id.ToLower(), DateTime.UtcNow);
            if (!string.IsNullOrEmpty(index.FileExtention))
            {
                // The extension is appended after a dot with no leading dot expected, so "pdf"
                // gives "doc1_240305140709250.pdf".
                storageFilename = storageFilename + "." + index.FileExtention;
            }
            Trace.TraceInformation("Begin Upload Storage File: " + storageFilename);
            UploadStorageFile(storageFilename, storageFile);
            // Set only after a successful upload; the base InsertOrUpdateIndex then stores it with
            // the row.
            index.StorageFilename = storageFilename;
            try
            {
                Trace.TraceInformation("Begin Update Storage Index File: " + storageFilename);
                // Calls the base one-argument overload, which archives the previous master and
                // assigns the next version number.
                return InsertOrUpdateIndex(index);
            }
            catch (Exception ex)
            {
                // The index write failed after the upload, so the new blob is deleted to leave no
                // blob that no row points to, and the exception is rethrown.
                Trace.TraceError("Unable to Update Index for Uploaded File: {0} {1}", storageFilename, ex);
                DeleteStorageFile(storageFilename);
                throw ex;
            }
            finally
            {
                 Trace.TraceInformation("Complete Update Storage File: " + storageFilename); 
            }
        }

        /// <summary>
        /// Runs the blob-and-index save on a pool thread. The callback runs on that thread with
        /// either the saved index or the exception.
        /// </summary>
        public void InserOrUpdateIndexAsync(T index, byte[] storageFile, Action<CallbackResponse<T>> callback)
        {
            ThreadPool.QueueUserWorkItem(
                _ =>
                {
                    try
                    {
                        var response = InsertOrUpdateIndex(index, storageFile);
                        callback(new CallbackResponse<T> { Result = response, Status = CallBackResult.Success });
                    }
                    catch (Exception ex)
                    {
                        Trace.TraceError("Unable to Update Storage Index: " + index.Id, ex);
                        callback(new CallbackResponse<T> { Exception = ex, Status = CallBackResult.Failure });
                    }
                    
                });
        }

        /// <summary>
        /// Blocks the calling thread; with the default StorageFileReadTimeoutMs of 60000 the
        /// response is checked once a second for up to 60 checks. The container name is passed as
        /// the blob path prefix, so the request targets container/name.
        /// </summary>
        public byte[] GetStorageFile(string storageFileName)
        {
            CallbackResponse<byte[]> response = null;
            BlobStorage.GetBinaryBlob(m_config.StorageContainerName, storageFileName,
                r => response = r);

            if (!Utils.RetryUntilSuccessOrTimeout(() => response != null, m_config.StorageFileReadTimeoutMs))
            {
                throw new TimeoutException("Timout reading storage file: " + storageFileName);
            }

            if (response.Status != CallBackResult.Success)
            {
                Trace.TraceError("Unable to read Storage File: " + storageFileName, response.Exception);
                // The storage exception is rethrown as is; a failure response that carries none
                // throws one naming the file.
                throw response.Exception ?? new Exception("Unable to read Storage File: " + storageFileName);
            }

            return response.Result;
        }

        /// <summary>
        /// Wraps GetStorageFile on a pool thread so timeouts and storage errors arrive as a Failure
        /// response instead of an exception.
        /// </summary>
        public void GetStorageFileAsync(string storageFileName, Action<CallbackResponse<byte[]>> callback)
        {
            ThreadPool.QueueUserWorkItem(
                _ =>
                {
                    try
                    {
                        var response = GetStorageFile(storageFileName);
                        callback(new CallbackResponse<byte[]> { Result = response, Status = CallBackResult.Success });
                    }
                    catch (Exception ex)
                    {
                        callback(new CallbackResponse<byte[]> { Exception = ex, Status = CallBackResult.Failure });
                    }
                });
        }

        /// <summary>
        /// Blocking delete used to undo an upload; a timeout or a failure status throws.
        /// </summary>
        void DeleteStorageFile(string storageFileName)
        {
            CallbackResponse response = null;
            BlobStorage.DeleteBlob(m_config.StorageContainerName, storageFileName,
                r => response = r);

            if (!Utils.RetryUntilSuccessOrTimeout(() => response != null, m_config.StorageFileDeleteTimeoutMs))
            {
                throw new TimeoutException("Timout deleting storage file: " + storageFileName);
            }

            if (response.Status != CallBackResult.Success)
            {
                Trace.TraceError("Unable to delete Storage File: " + storageFileName, response.Exception);
                throw response.Exception ?? new Exception("Unable to delete Storage File: " + storageFileName);
            }

            Trace.TraceInformation("Storage File Deleted: " + storageFileName);
        }

        /// <summary>
        /// Blocking upload with the same wait-then-check pattern. It returns normally only on
        /// Success; otherwise it throws the response's exception or a generic one naming the file.
        /// </summary>
        void UploadStorageFile(string storageFileName, byte[] storageFile)
        {
            CallbackResponse response = null;
            BlobStorage.PutBinaryBlob(storageFile, m_config.StorageContainerName, storageFileName,
                r => response = r);

            if (!Utils.RetryUntilSuccessOrTimeout(() => response != null, m_config.StorageFileWriteTimeoutMs))
            {
                throw new TimeoutException("Timout uploading storage file: " + storageFileName);
            }

            if (response.Status != CallBackResult.Success)
            {
                Trace.TraceError("Unable to upload Storage File: " + storageFileName, response.Exception);
                throw response.Exception ?? new Exception("Unable to upload Storage File: " + storageFileName);
            }

            Trace.TraceInformation("Storage File Uploaded: " + storageFileName);
        }
    }
}
