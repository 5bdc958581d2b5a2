/*
 * Exercises the shared adventure, achievement and image managers against live storage, one test
 * instance per test. The constructor adds a UnityTaskManager to a scene object, logs in to
 * PlayFab, and reads title data for the storage account name and SAS token. These build the single
 * storage client each manager is given. Callback-based calls go through Await, which runs frames
 * until the callback fires; the blocking image library goes through OffMain on a worker. NewId
 * adds a random suffix so runs do not collide in storage.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using AzureStorageClient.Shared;
using AzureStorageClient.Storage;
using NortaTec.Adventures.Data.CloudDataManagement;
using NortaTec.Adventures.Data.CloudDataManagement.Models;
using NortaTecAdventures.Tests.Assets;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using Xunit;

namespace NortaTecAdventures.Tests.Storage
{
    /// <summary>
    /// The shared storage jobs against the storage emulator, through the program's managers and its
    /// own web request wrapper, whose requests run as coroutines on the stand-in's frame loop. The
    /// account and SAS are the PlayFab title data's. Every blocking step polls in whole seconds, so
    /// a publish takes several seconds.
    /// </summary>
    [Collection("Provider")]
    public class SharedStorageTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets its own scene object and
        /// task manager.
        /// </summary>
        private readonly GameObject m_scene = new GameObject("Scene");
        /// <summary>
        /// Shared by every manager a test creates, so all of them use the same account and token.
        /// </summary>
        private readonly IStorageServiceClient m_storage;

        public SharedStorageTests()
        {
            m_scene.AddComponent<UnityTaskManager>();
            Dictionary<string, string> titleData = null;
            PlayFabClientAPI.LoginWithCustomID(new LoginWithCustomIDRequest { CustomId = "storage-tests", CreateAccount = true },
                login => PlayFabClientAPI.GetTitleData(new GetTitleDataRequest(), r => titleData = r.Data, null), null);
            m_storage = new StorageServiceClient<UnityWebRequestWrapper>()
                .SetAccountName(titleData["CreatorStorageName"])
                .SetSASToken(titleData["CreatorStorageToken"]);
        }

        public void Dispose()
        {
            // Drops the login so the next test's constructor logs in afresh.
            PlayFabClientAPI.ForgetAllCredentials();
            UnityEngine.Object.Destroy(m_scene);
            // Destroy in Unity takes effect at the end of a frame; running one frame here
            // completes it before the next test starts.
            PlayerLoop.RunFrame();
        }

        /// <summary>Runs frames until the manager's callback has come.</summary>
        private static T Await<T>(Action<Action<T>> call) where T : class
        {
            // T is a class so null can mean no callback yet. A callback that itself passes null
            // looks the same, and the wait runs on to its 120 limit.
            T result = null;
            call(r => result = r);
            Frames.RunUntil(() => result != null, 120);
            return result;
        }

        /// <summary>
        /// A manager creates its table and container in the background; frames run until both
        /// requests have had their reply.
        /// </summary>
        private static void LetStorageSettle()
        {
            // Waits a fixed three seconds of frames rather than for the replies themselves; a
            // slower reply would still be pending when the test continues.
            var watch = Stopwatch.StartNew();
            Frames.RunUntil(() => watch.Elapsed > TimeSpan.FromSeconds(3));
        }

        private static string NewId(string name)
        {
            // Appends eight hex characters of a new GUID, for example "Crypt" becoming
            // "Crypt1a2b3c4d".
            return name + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        private static string Text(CallbackResponse<byte[]> response)
        {
            // Status is checked first, so a failed fetch fails here rather than on decoding a
            // missing result.
            Assert.Equal(CallBackResult.Success, response.Status);
            return Encoding.UTF8.GetString(response.Result);
        }

        [Fact]
        public void CreatorAdventurePublishedTwice_IsOneMasterAtVersionTwo_AndTheOldMasterIsItsVersionRow()
        {
            var adventures = new SharedAdventuresManager("Cthulhu", m_storage);
            LetStorageSettle();
            var id = NewId("Crypt");

            var first = Await<CallbackResponse<CreatorAdventureIndex>>(c => adventures.InsertCreatorAdventure(
                new CreatorAdventureIndex { Id = id, Name = "The Crypt", FileExtention = "lua", IpId = "Cthulhu" }, Encoding.UTF8.GetBytes("-- draft 1"), c));
            var second = Await<CallbackResponse<CreatorAdventureIndex>>(c => adventures.InsertCreatorAdventure(
                new CreatorAdventureIndex { Id = id, Name = "The Crypt, revised", FileExtention = "lua", IpId = "Cthulhu" }, Encoding.UTF8.GetBytes("-- draft 2"), c));
            // The method group fits Action<Action<T>> directly, since listing takes only the
            // callback.
            var masters = Await<CallbackResponse<CreatorAdventureIndex[]>>(adventures.ListCreatorAdventures);
            var versions = Await<CallbackResponse<CreatorAdventureIndex[]>>(c => adventures.ListCreatorAdventureVersions(second.Result, c));

            Assert.Equal(new[] { "1", "2" }, new[] { first.Result.Version, second.Result.Version });
            Assert.EndsWith(".lua", second.Result.StorageFilename);
            var master = masters.Result.Single(m => m.Id == id);
            Assert.Equal("2", master.Version);
            Assert.Equal("The Crypt, revised", master.Name);
            // Each row is reduced to RowKey:Version:Name and sorted, so the check is independent
            // of the order rows are listed in. The old master survives as row "1" and the new one
            // is the master row.
            Assert.Equal(new[] { "1:1:The Crypt", "master:2:The Crypt, revised" }, versions.Result.Select(v => v.RowKey + ":" + v.Version + ":" + v.Name).OrderBy(v => v));
            var oldVersion = versions.Result.Single(v => v.RowKey == "1");
            // Each row points at its own file, so the version row still returns the first draft's
            // bytes.
            Assert.Equal("-- draft 1", Text(Await<CallbackResponse<byte[]>>(c => adventures.GetCreatorAdventure(oldVersion, c))));
            Assert.Equal("-- draft 2", Text(Await<CallbackResponse<byte[]>>(c => adventures.GetCreatorAdventure(master, c))));
        }

        [Fact]
        public void PlayerAdventureSoftDeleted_CanBeFetchedBefore_AndLeavesTheMasterList()
        {
            var adventures = new SharedAdventuresManager("Cthulhu", m_storage);
            LetStorageSettle();
            var index = new PlayerAdventureIndex { Id = NewId("Chapel"), Name = "The Drowned Chapel", FileExtention = "lua", IpId = "Cthulhu" };

            var published = Await<CallbackResponse<PlayerAdventureIndex>>(c => adventures.InsertPlayerAdventure(index, Encoding.UTF8.GetBytes("-- shared"), c));
            var bytes = Await<CallbackResponse<byte[]>>(c => adventures.GetPlayerAdventure(published.Result, c));
            // Deletion takes the original index, not the published result. The returned row key
            // "deleted" shows the row is kept under a new key rather than removed, yet it leaves
            // the master list.
            var deleted = Await<CallbackResponse<PlayerAdventureIndex>>(c => adventures.DeletePlayerAdventure(index, c));
            var masters = Await<CallbackResponse<PlayerAdventureIndex[]>>(adventures.ListPlayerAdventures);

            Assert.Equal("-- shared", Text(bytes));
            Assert.Equal(CallBackResult.Success, deleted.Status);
            Assert.Equal("deleted", deleted.Result.RowKey);
            Assert.Equal(CallBackResult.Success, masters.Status);
            Assert.DoesNotContain(masters.Result, m => m.Id == index.Id);
        }

        [Fact]
        public void PublishWhoseIndexRowIsRefused_FailsWithTheTableError_AndRemovesTheUploadedFile()
        {
            var adventures = new SharedAdventuresManager("Cthulhu", m_storage);
            LetStorageSettle();
            // The table service refuses a "/" in a key; the blob name takes it as a folder.
            var index = new PlayerAdventureIndex { Id = NewId("drafts/Chapel"), Name = "Draft", FileExtention = "lua" };

            // The "/" in the id makes the table insert fail after the file upload, which is why a
            // fetch with the same index follows.
            var published = Await<CallbackResponse<PlayerAdventureIndex>>(c => adventures.InsertPlayerAdventure(index, Encoding.UTF8.GetBytes("-- draft"), c));
            var file = Await<CallbackResponse<byte[]>>(c => adventures.GetPlayerAdventure(index, c));

            Assert.Equal(CallBackResult.Failure, published.Status);
            Assert.Contains("InvalidInput", published.Exception.Message);
            // The insert sets StorageFilename on the passed index even though it fails; the name
            // starts with the lowercased id and an underscore.
            Assert.StartsWith(index.Id.ToLower() + "_", index.StorageFilename);
            Assert.Equal(CallBackResult.Failure, file.Status);
            // The upload the insert made has been removed, so fetching it reports BlobNotFound.
            Assert.Contains("BlobNotFound", file.Exception.Message);
        }

        [Fact]
        public void CreatorAchievementPublished_IsListedAndFetched()
        {
            var achievements = new SharedAchievementsManager("Cthulhu", m_storage);
            LetStorageSettle();
            var index = new CreatorAchievementIndex { Id = NewId("Survivor"), Name = "Survivor", FileExtention = "lua", IpId = "Cthulhu" };

            var published = Await<CallbackResponse<CreatorAchievementIndex>>(c => achievements.InsertCreatorAchievements(index, Encoding.UTF8.GetBytes("-- achievement"), c));
            var listed = Await<CallbackResponse<CreatorAchievementIndex[]>>(achievements.ListCreatorAchievement);
            // The fetch uses the row read back from the listing, not the local index, so the
            // stored row must carry enough to find the file.
            var bytes = Await<CallbackResponse<byte[]>>(c => achievements.GetCreatorAchievement(listed.Result.Single(a => a.Id == index.Id), c));

            Assert.Equal(CallBackResult.Success, published.Status);
            Assert.Equal("Survivor", listed.Result.Single(a => a.Id == index.Id).Name);
            Assert.Equal("-- achievement", Text(bytes));
        }

        [Fact]
        public void ImageLibrary_UploadsListsAndReadsBack_OffTheMainThread()
        {
            var images = new ImageIndexManager().SetIpId("Cthulhu", m_storage);
            LetStorageSettle();
            var key = NewId("hero");

            var stored = OffMain(() => images.InsertOrUpdateIndex(new ImageVersionIndex { Id = key, FileExtention = "png", Artist = "A. Painter" }, new byte[] { 137, 80, 78, 71 }));
            var listed = OffMain(() => images.ListImages());
            var versions = OffMain(() => images.GetVersionsForId(key));
            var bytes = OffMain(() => images.GetImage(listed.Single(i => i.Id == key)));

            // A first upload for a new id is version "1", and it is the only version listed for
            // that id.
            Assert.Equal("1", stored.Version);
            Assert.Equal("A. Painter", listed.Single(i => i.Id == key).Artist);
            Assert.Equal(stored.StorageFilename, versions.Single().StorageFilename);
            Assert.Equal(new byte[] { 137, 80, 78, 71 }, bytes);
        }

        /// <summary>The image library blocks its caller, so it runs on a worker while frames run.</summary>
        private static T OffMain<T>(Func<T> work)
        {
            // The work runs on a pool thread while this thread keeps running frames, so requests
            // that progress on the frame loop can complete instead of deadlocking the blocking
            // call.
            var task = Task.Run(work);
            Frames.RunUntil(() => task.IsCompleted, 120);
            // GetResult rethrows the work's own exception rather than an AggregateException.
            return task.GetAwaiter().GetResult();
        }
    }
}
