using AzureStorageClient.Models;
using AzureStorageClient.Shared;
using AzureStorageClient.Storage;
using Xunit;

namespace NortaTecAdventures.Tests.Azure
{
    /// <summary>
    /// The storage client's error path that the emulator cannot produce, over a recording request
    /// (no web traffic): a reply that is not the service's XML; and a download closes its reply.
    /// </summary>
    [Collection("Azure storage clients")]
    public class StorageClientTests
    {
        [Fact]
        public void ABadReplyIsAFailure()
        {
            CannedReplyWebRequest.Reset("not xml");
            var account = new StorageServiceClient<CannedReplyWebRequest>().SetAccountName("devstoreaccount1").SetSASToken("?sv=2021-08-06&sig=abc");
            CallbackResponse<ContainerResults> broken = null;

            new BlobStorageClient().SetStorageService(account).ListContainers(r => broken = r);

            Assert.Equal(CallBackResult.Failure, broken.Status);
            Assert.NotNull(broken.Exception);
        }

        [Fact]
        public void ADownloadClosesItsReply()
        {
            CannedReplyWebRequest.Reset("blob");
            var account = new StorageServiceClient<CannedReplyWebRequest>().SetAccountName("devstoreaccount1").SetSASToken("?sv=2021-08-06&sig=abc");
            CallbackResponse<byte[]> downloaded = null;

            new BlobStorageClient().SetStorageService(account).GetBinaryBlob("container", "file", r => downloaded = r);

            Assert.Equal("blob", System.Text.Encoding.UTF8.GetString(downloaded.Result));
            Assert.Equal(1, CannedReplyWebRequest.Closed);
        }
    }
}
