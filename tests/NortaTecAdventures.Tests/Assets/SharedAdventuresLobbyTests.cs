using System;
using System.IO;
using System.Linq;
using System.Text;
using Assets.Scripts.Interfaces;
using Assets.ViewModels;
using AzureStorageClient.Shared;
using AzureStorageClient.Storage;
using NortaTec.Adventures.Data.CloudDataManagement;
using NortaTec.Adventures.Data.CloudDataManagement.Models;
using NortaTec.Adventures.Data.DataPersistance;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Systems.User.Interfaces;
using NortaTec.Core.Services;
using UnityEngine;
using Xunit;

namespace NortaTecAdventures.Tests.Assets
{
    /// <summary>
    /// The lobby's shared adventures: published to the storage emulator, listed by
    /// ChooseAdventureViewModel.LoadSharedAdventures. Storage is reached with the account and SAS
    /// of the PlayFab title data, as ApplicationViewModel reaches it after the auto login.
    /// </summary>
    [Collection("Provider")]
    public class SharedAdventuresLobbyTests : IDisposable
    {
        private readonly string m_folder = Path.Combine(Path.GetTempPath(), "shared-lobby-" + Guid.NewGuid().ToString("N"));
        private readonly GameObject m_scene = new GameObject("Scene");

        public SharedAdventuresLobbyTests()
        {
            Application.persistentDataPath = Path.Combine(m_folder, "persistent");
            m_scene.AddComponent<UnityTaskManager>();
        }

        public void Dispose()
        {
            UnityEngine.Object.Destroy(m_scene);
            PlayerLoop.RunFrame();
            Directory.Delete(m_folder, true);
        }

        [Fact]
        public void SharedAdventurePublishedToStorage_IsListedInTheLobby()
        {
            var dataLoader = new FileSystemDataLoader { EnableEncryption = true, AllowPlainTextRetry = true };
            Provider.Register<IDataPersistanceSystem>(new DataPersistanceSystem(new BaseDataPeristanceConfig
            {
                ApplicationVersion = "1.0-test",
                StreamingDataPath = Path.Combine(m_folder, "streaming"),
                PersistantDataPath = Application.persistentDataPath
            }, dataLoader));
            Provider.Register<ICharacterManager>(new CharacterManager().Initialize());
            var users = new PlayfabUserManager();
            var login = new PlayfabLoginManager();
            var store = new StoreManager();
            Provider.Register<IUserSystem>(users);
            Provider.Register<ILoginManager>(login);
            Provider.Register<IStoreManager>(store);
            users.Initialize();
            login.Initialize();
            store.Initialize();
            store.CurrentCatalogVersion = "Cthulhu";
            login.BeginAutoLoginProcess();

            var storage = new StorageServiceClient<UnityWebRequestWrapper>()
                .SetAccountName(PlayFabSessionData.TitleData["CreatorStorageName"])
                .SetSASToken(PlayFabSessionData.TitleData["CreatorStorageToken"]);
            var sharedAdventures = new SharedAdventuresManager("Cthulhu", storage);
            Provider.Register<SharedAdventuresManager>(sharedAdventures);

            var index = new PlayerAdventureIndex { Name = "The Drowned Chapel", IpId = "Cthulhu", AdventureId = "innsmouth", Author = "A player", CoverImage = "ip:Cover.png" };
            index.Id = Guid.NewGuid().ToString("N");
            CallbackResponse<PlayerAdventureIndex> published = null;
            sharedAdventures.InsertPlayerAdventure(index, Encoding.UTF8.GetBytes("-- a shared adventure"), r => published = r);
            Frames.RunUntil(() => published != null, 120);
            Assert.Equal(CallBackResult.Success, published.Status);

            var lobby = new ChooseAdventureViewModel();
            Frames.RunUntil(() => lobby.AdventureCatalogs.Any(t => t.Data.IsShared && t.Data.StoreItemId == index.Id), 120);

            var listed = lobby.AdventureCatalogs.Single(t => t.Data.StoreItemId == index.Id).Data;
            Assert.Equal("The Drowned Chapel", listed.Title);
            Assert.True(listed.PlayerOwned);
            Assert.False(listed.IsPreview);
        }
    }
}
