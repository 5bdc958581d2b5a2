using System;
using System.IO;
using AzureStorageClient.Shared;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AzureStorageClient.Storage
{
    /// <summary>
    /// Table service calls in JSON without metadata. Rows are the entity's fields as columns;
    /// null fields are left out.
    /// </summary>
    public class TableStorageClient
    {
        const string ApplicationJson = "application/json";
        const string JsonNoMetadata = "application/json;odata=nometadata";

        static readonly JsonSerializer EntitySerializer = JsonSerializer.Create(
            new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });

        private IStorageServiceClient m_storageService;
        string m_url;

        public TableStorageClient SetStorageService(IStorageServiceClient storageService)
        {
            m_storageService = storageService;
            m_url = string.Format(Globals.TableEndpointFormat, m_storageService.AccountName);
            return this;
        }

        /// <summary>
        /// An existing table is reported as success, like an existing blob container.
        /// </summary>
        public void CreateTableIfNotExists(string table, Action<CallbackResponse> callback)
        {
            var body = new JObject { { "TableName", table } };

            SendEntity(m_url + "Tables", HttpMethod.Post, body,
                callbackResponse =>
                {
                    if (callbackResponse.Status == CallBackResult.ResourceExists)
                    {
                        callbackResponse.Status = CallBackResult.Success;
                        callbackResponse.Exception = null;
                    }
                    callback(callbackResponse);
                });
        }

        /// <summary>
        /// Fails (Conflict) when a row with the same keys exists.
        /// </summary>
        public void Insert<E>(E entity, string table, Action<CallbackResponse> callback) where E : TableEntity
        {
            SendEntity(m_url + table, HttpMethod.Post, JObject.FromObject(entity, EntitySerializer), callback);
        }

        /// <summary>
        /// Writes the row whether or not it exists, replacing every column; no concurrency check.
        /// </summary>
        public void InsertOrReplace<E>(E entity, string table, Action<CallbackResponse> callback) where E : TableEntity
        {
            SendEntity(EntityUrl(table, entity.PartitionKey, entity.RowKey), HttpMethod.Put,
                JObject.FromObject(entity, EntitySerializer), callback);
        }

        public void DeleteRow(string partitionKey, string rowKey, string table, Action<CallbackResponse> callback)
        {
            var request = BuildRequest(EntityUrl(table, partitionKey, rowKey), HttpMethod.Delete);
            request.AddHeader("If-Match", "*");
            request.GetResponseAsync<CallbackResponse>(
                (response, callbackResponse) =>
                {
                    response.TryClose();
                    callback(callbackResponse);
                });
        }

        /// <summary>
        /// The service has no single call for this: the partition's rows are queried, then deleted
        /// one by one, stopping at the first failure.
        /// </summary>
        public void DeletePartition(string partitionKey, string table, Action<CallbackResponse> callback)
        {
            var query = new TableQuery { Filter = string.Format("PartitionKey eq '{0}'", partitionKey.Replace("'", "''")) };

            QueryTable(query, table,
                queryResponse =>
                {
                    if (queryResponse.Status != CallBackResult.Success)
                    {
                        callback(queryResponse);
                        return;
                    }
                    DeleteRows(queryResponse.Entities, 0, table, callback);
                });
        }

        /// <summary>
        /// Reads the first page of matching rows (the service returns up to 1000); continuation
        /// is not followed.
        /// </summary>
        public void QueryTable(TableQuery query, string table, Action<TableQueryResponse> callback)
        {
            string currentUrl = string.Format("{0}{1}()?$filter={2}", m_url, table, Uri.EscapeDataString(query.Filter));

            BuildRequest(currentUrl, HttpMethod.Get).GetResponseAsync<TableQueryResponse>(
                (response, callbackResponse) =>
                {
                    try
                    {
                        if (callbackResponse.Status == CallBackResult.Success)
                        {
                            using (var reader = new JsonTextReader(new StreamReader(response.GetResponseStream())))
                            {
                                // Column values stay as sent, so text that looks like a date is
                                // not turned into one.
                                reader.DateParseHandling = DateParseHandling.None;
                                callbackResponse.Entities = (JArray)JObject.Load(reader)["value"];
                            }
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

        void DeleteRows(JArray rows, int index, string table, Action<CallbackResponse> callback)
        {
            if (rows == null || index >= rows.Count)
            {
                callback(new CallbackResponse { Status = CallBackResult.Success });
                return;
            }

            DeleteRow((string)rows[index]["PartitionKey"], (string)rows[index]["RowKey"], table,
                response =>
                {
                    if (response.Status != CallBackResult.Success)
                    {
                        callback(response);
                        return;
                    }
                    DeleteRows(rows, index + 1, table, callback);
                });
        }

        /// <summary>
        /// Keys are OData string literals in the path: quotes doubled, then URL-escaped.
        /// </summary>
        string EntityUrl(string table, string partitionKey, string rowKey)
        {
            return string.Format("{0}{1}(PartitionKey='{2}',RowKey='{3}')", m_url, table,
                Uri.EscapeDataString(partitionKey.Replace("'", "''")),
                Uri.EscapeDataString(rowKey.Replace("'", "''")));
        }

        IWebRequestWrapper BuildRequest(string url, HttpMethod method)
        {
            var request = m_storageService.BuildStorageWebRequest(url, method);
            request.Accept = JsonNoMetadata;
            return request;
        }

        void SendEntity(string url, HttpMethod method, JObject body, Action<CallbackResponse> callback)
        {
            var request = BuildRequest(url, method);
            request.AddHeader("Prefer", "return-no-content");
            request.UploadString(body.ToString(Formatting.None), ApplicationJson);
            request.GetResponseAsync<CallbackResponse>(
                (response, callbackResponse) =>
                {
                    response.TryClose();
                    callback(callbackResponse);
                });
        }
    }
}
