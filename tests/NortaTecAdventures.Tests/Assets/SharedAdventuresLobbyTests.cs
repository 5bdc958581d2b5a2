using System;
using System.Linq;
using System.Text;
using Assets.ViewModels;
using AzureStorageClient.Shared;
using NortaTec.Adventures.Data.CloudDataManagement;
using NortaTec.Adventures.Data.CloudDataManagement.Models;
using NortaTec.Core.Services;
using NortaTecAdventures.Tests.Program;
using Xunit;

namespace NortaTecAdventures.Tests.Assets
{
    /// <summary>
    /// The lobby's shared adventures (ChooseAdventureViewModel.LoadSharedAdventures), published to
    /// the storage emulator through the program's own SharedAdventuresManager.
    /// </summary>
    public class SharedAdventuresLobbyTests
    {
        [Fact]
        public void SharedAdventurePublishedToStorage_IsListedInTheLobbyAtTheNextLogin()
        {
            using (var program = TestProgram.Run())
            {
                var lobby = Assert.IsType<ChooseAdventureViewModel>(program.App.TopLevelView);
                var index = new PlayerAdventureIndex { Name = "The Drowned Chapel", IpId = "Cthulhu", AdventureId = "innsmouth", Author = "A player", CoverImage = "ip:Cover.png" };
                index.Id = Guid.NewGuid().ToString("N");
                CallbackResponse<PlayerAdventureIndex> published = null;
                Provider.Get<SharedAdventuresManager>().InsertPlayerAdventure(index, Encoding.UTF8.GetBytes("-- a shared adventure"), r => published = r);
                Frames.RunUntil(() => published != null, 120);
                Assert.Equal(CallBackResult.Success, published.Status);
                Assert.DoesNotContain(lobby.AdventureCatalogs, t => t.Data.StoreItemId == index.Id);

                var login = Provider.Get<ILoginManager>();
                var email = Guid.NewGuid().ToString("N") + "@example.com";
                login.AddUsernameAndPassword(r => { }, "sharer", "secret1", email);
                login.LoginWithEmail(r => Assert.True(r.Success), email, "secret1");
                Frames.RunUntil(() => lobby.AdventureCatalogs.Any(t => t.Data.StoreItemId == index.Id), 120);

                var listed = lobby.AdventureCatalogs.Single(t => t.Data.StoreItemId == index.Id).Data;
                Assert.True(listed.IsShared);
                Assert.True(listed.PlayerOwned);
                Assert.Equal("The Drowned Chapel", listed.Title);
            }
        }
    }
}
