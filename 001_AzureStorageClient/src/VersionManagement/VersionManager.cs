/*
 * Keeps a version history of index rows in one table, with each item's rows in the partition named
 * by its Id. The current version sits in the row keyed "master". Saving a new version first
 * rewrites the old master under its version number as row key, then writes the new master; a soft
 * delete moves the master to a "deleted" row. Each blocking operation starts a callback-based
 * TableStorageClient call, waits with Utils.RetryUntilSuccessOrTimeout and throws on timeout or
 * failure. Each Async variant runs the blocking one on a thread pool thread and reports through
 * its callback.
 */
using System;
using System.Linq;
using AzureStorageClient.Shared;
using Newtonsoft.Json;
using System.Security.Cryptography;
using AzureStorageClient.Storage;
using System.Diagnostics;
using System.Threading;

namespace AzureStorageClient.VersionManagement
{
    public class VersionManager<T> where T:VersionIndex
    {
        /// <summary>
        /// Reserved row keys beside the numeric keys of archived versions. Table keys are unique
        /// per partition and row key, so an item has at most one master and one deleted row.
        /// </summary>
        public const string MasterRowKey = "master";
        public const string DeletedRowKey = "deleted";

        VersionManagerConfig m_config;
        protected IStorageServiceClient StorageService { get; private set; }
        protected TableStorageClient TableStorage { get; private set; }

        public VersionManager(VersionManagerConfig config)
        {
            m_config = config;
        }

        /// <summary>
        /// Virtual so StorageVersionManager can add blob setup after this runs. This must be called
        /// before any query or write, since it creates TableStorage.
        /// </summary>
        public virtual void SetStorageService(IStorageServiceClient storageService)
        {
            StorageService = storageService;
            TableStorage = new TableStorageClient().SetStorageService(StorageService);
            VerifyIndexTable();
        }

        /// <summary>
        /// Creates the index table in the background and only traces the outcome. A timeout is
        /// turned into a synthetic Failure response so one status check covers it.
        /// </summary>
        void VerifyIndexTable()
        {
            ThreadPool.QueueUserWorkItem(
                _ =>
                {
                    CallbackResponse response = null;
                    TableStorage.CreateTableIfNotExists(m_config.IndexTableName,
                        r => response = r);

                    if (!Utils.RetryUntilSuccessOrTimeout(() => response != null, m_config.TableCreationTimeoutMs))
                    {
                        response = new CallbackResponse();
                        response.Exception = new TimeoutException("Timout verifying index table table");
                        response.Status = CallBackResult.Failure;
                        Trace.TraceError(response.Exception.Message);
                    }

                    if (response.Status != CallBackResult.Success)
                    {
                        Trace.TraceError("Unable to Create Index Table: " + m_config.IndexTableName, response.Exception);
                    }

                    Trace.TraceInformation("Index Table Verified: " + m_config.IndexTableName);
                });
        }

        /// <summary>
        /// Lists the current version of every item that is not deleted, one master row per
        /// partition.
        /// </summary>
        public T[] GetMasterIndexList()
        {
            return PerformQuery(MasterIndexQuery);
        }

        public void GetMasterIndexListAsync(Action<CallbackResponse<T[]>> callback)
        {
            PerformQueryAsync(MasterIndexQuery, callback);
        }

        /// <summary>
        /// Filters on the item's partition and the master row key, so at most one row comes back. A
        /// null result array is treated as not found.
        /// </summary>
        public T GetMasterIndex(string id)
        {
            Trace.TraceInformation("Begin Get Master Index: {0}", id);
            var results = PerformQuery(GetMasterIndexTableQuery(id));
            return results == null ? null : results.FirstOrDefault();
        }

        public void GetMasterIndexAsyn(string id, Action<CallbackResponse<T>> callback)
        {
            PerformSingleQueryAsync(GetMasterIndexTableQuery(id), callback);
        }

        /// <summary>
        /// The filter matches the Version column, not RowKey, so the current version is found
        /// through the master row, or through the deleted row after a soft delete.
        /// PerformSingleQuery takes the first match.
        /// </summary>
        public T GetVersion(string id, string version)
        {
            return PerformSingleQuery(GetVersionTableQuery(id, version));
        }

        public void GetVersionAsync(string id, string version, Action<CallbackResponse<T>> callback)
        {
            PerformSingleQueryAsync(GetVersionTableQuery(id, version), callback);
        }

        /// <summary>
        /// Returns every row in the partition: archived versions plus the master or deleted row.
        /// </summary>
        public T[] GetVersions(string id)
        {
            return PerformQuery(GetVersionsTableQuery(id));
        }

        public void GetVersionsAsync(string id, Action<CallbackResponse<T[]>> callback)
        {
            PerformQueryAsync(GetVersionsTableQuery(id), callback);
        }

        /// <summary>
        /// RowKey is forced to master, so the caller's index always becomes the new current
        /// version. With an existing master at Version "2", that row is rewritten under RowKey "2",
        /// and the new index gets Version "3" and replaces the master row.
        /// </summary>
        public T InsertOrUpdateIndex(T index)
        {
            index.IndexDate = DateTime.UtcNow;

            index.RowKey = MasterRowKey;

            Trace.TraceInformation("Begin Insert/Update Index: {0} - {1}", index.PartitionKey, index.RowKey);
            var masterIndex = GetMasterIndex(index.Id);

            if (masterIndex != null)
            {
                Trace.TraceInformation("Master Index Found: {0} - {1}", masterIndex.PartitionKey, masterIndex.RowKey);
                // Update
                masterIndex.RowKey = masterIndex.Version;
                // The old master is saved under its own version as row key before the master row
                // is replaced, so its content survives as the archived version.
                UpdateIndex(masterIndex);
                // The new number follows the stored master's Version, not any Version the caller
                // set.
                index.Version = masterIndex.NextVersion();
                UpdateIndex(index);
            }
            else
            {
                Trace.TraceInformation("Master Index Not Found: {0} - {1}", index.PartitionKey, index.RowKey);
                // First version
                index.Version = index.NextVersion();
                // With no master, the number comes from the index's own Version: empty gives "1",
                // a caller-supplied "5" gives "6". This also happens after a soft delete, because
                // the master row is gone then.
                InsertIndex(index);
            }

            return index;
        }

        /// <summary>
        /// Never throws to the caller; exceptions arrive in the callback as a Failure response on a
        /// pool thread.
        /// </summary>
        public void InsertOrUpdateIndexAsync(T index, Action<CallbackResponse<T>> callback)
        {
            ThreadPool.QueueUserWorkItem(
                _ =>
                {
                    try
                    {
                        var response = InsertOrUpdateIndex(index);
                        callback(new CallbackResponse<T> { Result = response, Status = CallBackResult.Success });
                    }
                    catch (Exception ex)
                    {
                        callback(new CallbackResponse<T> { Exception = ex, Status = CallBackResult.Failure });
                    }
                });
        }

        /// <summary>
        /// Copies the master to the deleted row and then removes the master, so master queries no
        /// longer see the item while archived versions remain. The copy is written first, so the
        /// current content still exists if the delete step throws. A second call for the same id
        /// throws ArgumentException because no master exists any more.
        /// </summary>
        public T SoftDeleteIndex(string id)
        {
            var masterIndex = GetMasterIndex(id);

            if (masterIndex == null)
            {
                throw new ArgumentException("Index does not exist: " + id);
            }

            masterIndex.RowKey = DeletedRowKey;

            UpdateIndex(masterIndex);

            DeleteIndexVersion(masterIndex.PartitionKey, MasterRowKey);

            return masterIndex;
        }

        public void SoftDeleteIndexAsync(string id, Action<CallbackResponse<T>> callback)
        {
            ThreadPool.QueueUserWorkItem(
                _ =>
                {
                    try
                    {
                        var response = SoftDeleteIndex(id);
                        callback(new CallbackResponse<T> { Result = response, Status = CallBackResult.Success });
                    }
                    catch (Exception ex)
                    {
                        callback(new CallbackResponse<T> { Exception = ex, Status = CallBackResult.Failure });
                    }
                });
        }

        /// <summary>
        /// Removes the whole partition through DeletePartition: master, deleted row and every
        /// archived version.
        /// </summary>
        public void DeleteIndexAsync(string id, Action<CallbackResponse> callback)
        {
            ThreadPool.QueueUserWorkItem(
                _ =>
                {
                    try
                    {
                        DeleteIndexAndVersions(id);
                        callback(new CallbackResponse<T> { Status = CallBackResult.Success });
                    }
                    catch (Exception ex)
                    {
                        callback(new CallbackResponse<T> { Exception = ex, Status = CallBackResult.Failure });
                    }
                });
        }

        /// <summary>
        /// Matches the master row of every partition.
        /// </summary>
        static readonly TableQuery MasterIndexQuery = new TableQuery { Filter = String.Format("RowKey eq '{0}'", MasterRowKey) };

        /// <summary>
        /// Doubles single quotes so a value cannot end the quoted literal in a filter: it's becomes
        /// it''s. A null value is formatted by String.Format as an empty literal.
        /// </summary>
        static string EscapeFilterValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        TableQuery GetMasterIndexTableQuery(string id)
        {
            return new TableQuery { Filter = String.Format("PartitionKey eq '{0}' and RowKey eq '{1}'", EscapeFilterValue(id), MasterRowKey) };
        }

        TableQuery GetVersionTableQuery(string id, string version)
        {
            return new TableQuery { Filter = String.Format("PartitionKey eq '{0}' and Version eq '{1}'", EscapeFilterValue(id), EscapeFilterValue(version)) };
        }

        TableQuery GetVersionsTableQuery(string id)
        {
            return new TableQuery { Filter = String.Format("PartitionKey eq '{0}'", EscapeFilterValue(id)) };
        }

        /// <summary>
        /// Uses Insert rather than InsertOrReplace; it is reached only when no master row was
        /// found.
        /// </summary>
        void InsertIndex(T index)
        {
            CallbackResponse response = null;
            TableStorage.Insert(index, m_config.IndexTableName,
                r => response = r);

            if (!Utils.RetryUntilSuccessOrTimeout(() => response != null, m_config.InsertUpdateTimeoutMs))
            {
                throw new TimeoutException("Timeout occured while instering index");
            }

            if (response.Status != CallBackResult.Success)
            {
                throw response.Exception;
            }
        }

        void InsertIndexAsync(T index, Action<CallbackResponse> callback)
        {
            ThreadPool.QueueUserWorkItem(
                _ =>
                {
                    try
                    {
                        InsertIndex(index);
                        callback(new CallbackResponse { Status = CallBackResult.Success });
                    }
                    catch (Exception ex)
                    {
                        callback(new CallbackResponse { Exception = ex, Status = CallBackResult.Failure });
                    }
                });
        }

        /// <summary>
        /// Removes the single row with the given partition and row key; SoftDeleteIndex uses it on
        /// the master row.
        /// </summary>
        void DeleteIndexVersion(string id, string version)
        {
            CallbackResponse response = null;
            TableStorage.DeleteRow(id, version, m_config.IndexTableName,
                r => response = r);

            if (!Utils.RetryUntilSuccessOrTimeout(() => response != null, m_config.InsertUpdateTimeoutMs))
            {
                throw new TimeoutException("Timeout occured while deleting index");
            }

            if (response.Status != CallBackResult.Success)
            {
                throw response.Exception;
            }
        }

        void DeleteIndexAndVersions(string id)
        {
            CallbackResponse response = null;
            TableStorage.DeletePartition(id, m_config.IndexTableName,
                r => response = r);

            if (!Utils.RetryUntilSuccessOrTimeout(() => response != null, m_config.InsertUpdateTimeoutMs))
            {
                throw new TimeoutException("Timeout occured while deleting index");
            }

            if (response.Status != CallBackResult.Success)
            {
                throw response.Exception;
            }
        }

        /// <summary>
        /// Writes through InsertOrReplace on PartitionKey and RowKey. This lets InsertOrUpdateIndex
        /// archive a master just by changing its RowKey before the call.
        /// </summary>
        void UpdateIndex(T index)
        {
            CallbackResponse response = null;
            Trace.TraceInformation("Begin Update Index: {0} - {1}", index.PartitionKey, index.RowKey);
            TableStorage.InsertOrReplace(index, m_config.IndexTableName,
                r => response = r);

            if (!Utils.RetryUntilSuccessOrTimeout(() => response != null, m_config.InsertUpdateTimeoutMs))
            {
                throw new TimeoutException("Timeout occured while updating index");
            }

            Trace.TraceInformation("Complete Update Index: [{2}] {0} - {1}", index.PartitionKey, index.RowKey, response.Status);

            if (response.Status != CallBackResult.Success)
            {
                throw response.Exception;
            }
        }

        void UpdateIndexAsync(T index, Action<CallbackResponse> callback)
        {
            ThreadPool.QueueUserWorkItem(
                _ =>
                {
                    try
                    {
                        UpdateIndex(index);
                        callback(new CallbackResponse { Status = CallBackResult.Success });
                    }
                    catch (Exception ex)
                    {
                        callback(new CallbackResponse { Exception = ex, Status = CallBackResult.Failure });
                    }
                });
        }

        /// <summary>
        /// Blocking query; with the default QueryTimeoutMs of 1000 the response is checked once,
        /// one second after the call. Result may be null, which GetMasterIndex checks.
        /// </summary>
        T[] PerformQuery(TableQuery query)
        {
            CallbackResponse<T[]> response = null;
            Trace.TraceInformation("Begin Query: " + query);
            TableStorage.QueryTable(query, m_config.IndexTableName,
                r => response = r);

            if (!Utils.RetryUntilSuccessOrTimeout(() => response != null, m_config.QueryTimeoutMs))
            {
                Trace.TraceError("Timeout occurred while performing query");
                throw new TimeoutException("Timeout occurred while performing query");
            }

            if (response.Status != CallBackResult.Success)
            {
                Trace.TraceError("Complete Query [{0}]: {1}", response.Status, response.Exception);
                throw response.Exception;
            }

            Trace.TraceInformation("Complete Query: " + response.Status); 
            return response.Result;
        }

        void PerformQueryAsync(TableQuery query, Action<CallbackResponse<T[]>> callback)
        {
            ThreadPool.QueueUserWorkItem(
                _ =>
                {
                    try
                    {
                        var response = PerformQuery(query);
                        callback(new CallbackResponse<T[]> { Result = response, Status = CallBackResult.Success });
                    }
                    catch (Exception ex)
                    {
                        callback(new CallbackResponse<T[]> { Exception = ex, Status = CallBackResult.Failure });
                    }
                });
        }

        /// <summary>
        /// Same wait and error handling as PerformQuery without tracing, returning the first row,
        /// or null when there are no rows.
        /// </summary>
        T PerformSingleQuery(TableQuery query)
        {
            CallbackResponse<T[]> response = null;
            TableStorage.QueryTable(query, m_config.IndexTableName,
                r => response = r);

            if (!Utils.RetryUntilSuccessOrTimeout(() => response != null, m_config.QueryTimeoutMs))
            {
                throw new TimeoutException("Timeout occurred");
            }

            if (response.Status != CallBackResult.Success)
            {
                throw response.Exception;
            }

            return response.Result == null ? null : response.Result.FirstOrDefault();
        }

        void PerformSingleQueryAsync(TableQuery query, Action<CallbackResponse<T>> callback)
        {
            ThreadPool.QueueUserWorkItem(
                _ =>
                {
                    try
                    {
                        var response = PerformSingleQuery(query);
                        callback(new CallbackResponse<T> { Result = response, Status = CallBackResult.Success });
                    }
                    catch (Exception ex)
                    {
                        callback(new CallbackResponse<T> { Exception = ex, Status = CallBackResult.Failure });
                    }
                });
        }
    }
}
