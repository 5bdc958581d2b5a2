using System;
using System.Collections.Generic;
using System.Linq;
using AzureStorageClient.Models;
using AzureStorageClient.Shared;
using AzureStorageClient.Storage;
using AzureStorageClient.VersionManagement;
using Newtonsoft.Json.Linq;
using Xunit;

namespace NortaTecAdventures.Tests.Azure
{
    /// <summary>
    /// The rules the storage jobs rest on, through the blob and table clients over a recording
    /// request (no web traffic).
    /// </summary>
    [Collection("Azure storage clients")]
    public class StorageClientTests
    {
        const string Sas = "sv=2021-08-06&ss=bt&srt=sco&sp=rwdlacu&sig=abc%3D";

        static readonly string BlobBase = string.Format(Globals.BlobEndpointFormat, "devstoreaccount1");
        static readonly string TableBase = string.Format(Globals.TableEndpointFormat, "devstoreaccount1");

        static IStorageServiceClient Account()
        {
            return new StorageServiceClient<RecordingWebRequest>().SetAccountName("devstoreaccount1").SetSASToken("?" + Sas);
        }

        static KeyValuePair<CallBackResult, string> Reply(CallBackResult status, string body = "")
        {
            return new KeyValuePair<CallBackResult, string>(status, body);
        }

        [Fact]
        public void ListBlobsParsesTheServiceXmlAndSignsTheUrl()
        {
            RecordingWebRequest.Reset(Reply(CallBackResult.Success,
                "\uFEFF<?xml version=\"1.0\" encoding=\"utf-8\"?><EnumerationResults ServiceEndpoint=\"http://127.0.0.1:10000/devstoreaccount1\" ContainerName=\"cthulhu-playeradventures\">" +
                "<Prefix/><Marker/><MaxResults>5000</MaxResults><Delimiter/><Blobs><Blob><Name>adv_261213190547.lua</Name><Snapshot/>" +
                "<Properties><Creation-Time>Sun, 13 Dec 2026 19:05:47 GMT</Creation-Time><Last-Modified>Sun, 13 Dec 2026 19:05:48 GMT</Last-Modified>" +
                "<Etag>0x8D</Etag><Content-Length>8</Content-Length><Content-Type>application/octet-stream</Content-Type><Content-MD5>aGk=</Content-MD5>" +
                "<Content-Disposition>attachment; filename=\"adv_261213190547.lua\"</Content-Disposition><BlobType>BlockBlob</BlobType>" +
                "<LeaseStatus>unlocked</LeaseStatus><LeaseState>available</LeaseState><ServerEncrypted>true</ServerEncrypted></Properties></Blob></Blobs><NextMarker/></EnumerationResults>"));
            CallbackResponse<BlobResults> result = null;

            new BlobStorageClient().SetStorageService(Account()).ListBlobs("cthulhu-playeradventures", r => result = r);

            Assert.Equal(BlobBase + "cthulhu-playeradventures?restype=container&comp=list&" + Sas, RecordingWebRequest.Sent.Single().Url);
            Assert.Equal("GET", RecordingWebRequest.Sent.Single().Method);
            Assert.Equal(CallBackResult.Success, result.Status);
            Assert.Equal("cthulhu-playeradventures", result.Result.ContainerName);
            var blob = result.Result.Blobs.Single();
            Assert.Equal("adv_261213190547.lua", blob.Name);
            Assert.Equal(8, blob.Properties.ContentLength);
            Assert.Equal("Sun, 13 Dec 2026 19:05:48 GMT", blob.Properties.LastModified);
            Assert.Equal("attachment; filename=\"adv_261213190547.lua\"", blob.Properties.ContentDisposition);
        }

        [Fact]
        public void ListContainersParsesTheReplyAndABadReplyIsAFailure()
        {
            RecordingWebRequest.Reset(
                Reply(CallBackResult.Success,
                    "<?xml version=\"1.0\" encoding=\"utf-8\"?><EnumerationResults ServiceEndpoint=\"http://127.0.0.1:10000/devstoreaccount1\"><Prefix/><MaxResults>5000</MaxResults>" +
                    "<Containers><Container><Name>cthulhu-images</Name><Properties><Last-Modified>Sun, 13 Dec 2026 19:05:39 GMT</Last-Modified><Etag>0x1</Etag>" +
                    "<LeaseStatus>unlocked</LeaseStatus><LeaseState>available</LeaseState><HasImmutabilityPolicy>false</HasImmutabilityPolicy></Properties></Container>" +
                    "<Container><Name>cthulhu-playeradventures</Name><Properties/></Container></Containers><NextMarker/></EnumerationResults>"),
                Reply(CallBackResult.Success, "not xml"));
            var client = new BlobStorageClient().SetStorageService(Account());
            CallbackResponse<ContainerResults> listed = null, broken = null;

            client.ListContainers(r => listed = r);
            client.ListContainers(r => broken = r);

            Assert.Equal(BlobBase + "?comp=list&" + Sas, RecordingWebRequest.Sent[0].Url);
            Assert.Equal(new[] { "cthulhu-images", "cthulhu-playeradventures" }, listed.Result.Containers.Select(c => c.Name));
            Assert.Equal("Sun, 13 Dec 2026 19:05:39 GMT", listed.Result.Containers[0].Properties.LastModified);
            Assert.Equal(CallBackResult.Failure, broken.Status);
            Assert.NotNull(broken.Exception);
        }

        [Fact]
        public void CreatingAnExistingContainerOrTableSucceedsButOtherFailuresStay()
        {
            // The wrapper reports 409 as Conflict; the create calls treat it as "already exists".
            RecordingWebRequest.Reset(Reply(CallBackResult.Conflict), Reply(CallBackResult.Conflict), Reply(CallBackResult.Error));
            var responses = new List<CallbackResponse>();

            new BlobStorageClient().SetStorageService(Account()).CreateContainerIfNotExists("cthulhu-playeradventures", responses.Add);
            var tables = new TableStorageClient().SetStorageService(Account());
            tables.CreateTableIfNotExists("CTHULHUplayeradventureindex", responses.Add);
            tables.CreateTableIfNotExists("CTHULHUplayeradventureindex", responses.Add);

            Assert.Equal(new[] { CallBackResult.Success, CallBackResult.Success, CallBackResult.Error }, responses.Select(r => r.Status));
            Assert.Equal(BlobBase + "cthulhu-playeradventures?restype=container&" + Sas, RecordingWebRequest.Sent[0].Url);
            Assert.Equal("PUT", RecordingWebRequest.Sent[0].Method);
            var createTable = RecordingWebRequest.Sent[1];
            Assert.Equal(TableBase + "Tables?" + Sas, createTable.Url);
            Assert.Equal("POST", createTable.Method);
            Assert.Equal("CTHULHUplayeradventureindex", (string)JObject.Parse(createTable.Body)["TableName"]);
            Assert.Equal("application/json", createTable.ContentType);
            Assert.Equal("application/json;odata=nometadata", createTable.Headers["Accept"]);
        }

        [Fact]
        public void TableQueryFiltersInTheUrlAndReadsRowsAsTheCallersType()
        {
            RecordingWebRequest.Reset(Reply(CallBackResult.Success,
                "{\"value\":[{\"PartitionKey\":\"Crypt\",\"RowKey\":\"master\",\"Timestamp\":\"2026-12-13T19:05:48.43Z\",\"Version\":\"2\"," +
                "\"Name\":\"2026-01-01\",\"IndexDate\":\"2026-12-13T19:05:48.4174193Z\",\"StorageFilename\":\"crypt_261213190547.lua\",\"Id\":\"Crypt\"}]}"),
                Reply(CallBackResult.NotFound, "TableNotFound"));
            var tables = new TableStorageClient().SetStorageService(Account());
            CallbackResponse<StorageVersionIndex[]> found = null, missing = null;

            tables.QueryTable(new TableQuery { Filter = "PartitionKey eq 'O''Neil' and RowKey eq 'master'" }, "CTHULHUplayeradventureindex", r => found = r);
            tables.QueryTable(new TableQuery { Filter = "RowKey eq 'master'" }, "Missing", r => missing = r);

            Assert.Equal(TableBase + "CTHULHUplayeradventureindex()?$filter=PartitionKey%20eq%20%27O%27%27Neil%27%20and%20RowKey%20eq%20%27master%27&" + Sas,
                RecordingWebRequest.Sent[0].Url);
            Assert.Equal("application/json;odata=nometadata", RecordingWebRequest.Sent[0].Headers["Accept"]);
            var row = found.Result.Single();
            Assert.Equal(new[] { "Crypt", "Crypt", "master", "2", "crypt_261213190547.lua" }, new[] { row.Id, row.PartitionKey, row.RowKey, row.Version, row.StorageFilename });
            Assert.Equal("2026-01-01", row.Name);
            Assert.Equal(new DateTime(2026, 12, 13, 19, 5, 48, DateTimeKind.Utc).AddTicks(4174193), row.IndexDate);
            Assert.Equal(CallBackResult.NotFound, missing.Status);
            Assert.Null(missing.Result);
            Assert.NotNull(missing.Exception);
        }

        [Fact]
        public void EntityWritesAddressTheRowByQuotedKeysAndSendTheFieldsAsColumns()
        {
            RecordingWebRequest.Reset(Reply(CallBackResult.Success), Reply(CallBackResult.Conflict), Reply(CallBackResult.Success));
            var tables = new TableStorageClient().SetStorageService(Account());
            var index = new StorageVersionIndex { Id = "O'Neil adv", RowKey = "master", Version = "2", IndexDate = new DateTime(2026, 12, 13, 0, 0, 0, DateTimeKind.Utc) };
            var responses = new List<CallbackResponse>();

            tables.InsertOrReplace(index, "CTHULHUplayeradventureindex", responses.Add);
            tables.Insert(index, "CTHULHUplayeradventureindex", responses.Add);
            tables.DeleteRow("O'Neil adv", "master", "CTHULHUplayeradventureindex", responses.Add);

            var rowUrl = TableBase + "CTHULHUplayeradventureindex(PartitionKey='O%27%27Neil%20adv',RowKey='master')?" + Sas;
            var replace = RecordingWebRequest.Sent[0];
            Assert.Equal(rowUrl, replace.Url);
            Assert.Equal("PUT", replace.Method);
            Assert.False(replace.Headers.ContainsKey("If-Match"));
            var columns = JObject.Parse(replace.Body);
            Assert.Equal("O'Neil adv", (string)columns["PartitionKey"]);
            Assert.Equal("master", (string)columns["RowKey"]);
            Assert.Equal("2", (string)columns["Version"]);
            Assert.Contains("\"IndexDate\":\"2026-12-13T00:00:00Z\"", replace.Body);
            Assert.Null(columns["Name"]);
            var insert = RecordingWebRequest.Sent[1];
            Assert.Equal(TableBase + "CTHULHUplayeradventureindex?" + Sas, insert.Url);
            Assert.Equal("POST", insert.Method);
            Assert.Equal(CallBackResult.Conflict, responses[1].Status);
            var delete = RecordingWebRequest.Sent[2];
            Assert.Equal(rowUrl, delete.Url);
            Assert.Equal("DELETE", delete.Method);
            Assert.Equal("*", delete.Headers["If-Match"]);
        }
    }
}
