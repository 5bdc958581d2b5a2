using System.Collections.Generic;
using System.Linq;
using Assets.ViewModels;
using Assets.ViewModels.ChooseAdventure;
using Assets.ViewModels.Interfaces;
using Assets.Signals;
using NortaTec.Adventures.Systems.User.Interfaces;
using NortaTec.Core.Services;
using NortaTecAdventures.Tests.Program;
using Xunit;

namespace NortaTecAdventures.Tests.Assets
{
    /// <summary>
    /// The store from the lobby, on the billing stand-in: no tickets, no free plays, no ads, and
    /// nothing can be paid for.
    /// </summary>
    public class StoreTests
    {
        [Fact]
        public void StoreAdventure_WithoutTickets_OpensTheStore_WhereNothingCanBeBought()
        {
            using (var program = TestProgram.Run())
            {
                var lobby = Assert.IsType<ChooseAdventureViewModel>(program.App.TopLevelView);
                var dialogs = new List<IDialogViewModel>();
                ViewSignals.ShowDialog.AddListener(dialogs.Add);

                var tile = lobby.AdventureCatalogs.First(t => !t.Data.IsPreview && !t.Data.IsShared);
                tile.Select();
                var details = Assert.IsType<AdventureDetailsViewModel>(lobby.CurrentViewModel);
                Assert.True(details.ReadyToBuy);
                Assert.False(details.ReadyToPlay);
                Assert.False(details.ReadyToFreePlay);

                details.PurchaseCommand.Execute();
                var store = Assert.IsType<StoreDialogViewModel>(dialogs.Last());
                Assert.False(store.RewardedAdAvailable);
                Assert.NotEmpty(store.AllAvailableBundles);
                foreach (var bundle in store.AllAvailableBundles)
                {
                    bundle.Buy();
                }
                store.ShowRewardedVideo();

                var profile = Provider.Get<IUserSystem>().CurrentUserProfile;
                Assert.Equal(0, profile.CurrentCurrencyPrimary);
                Assert.Equal(0, profile.CurrentCurrencySecondary);
                Assert.Empty(PlayFabSessionData.UserInventory);
                Assert.False(tile.Data.PlayerOwned);
                Assert.Equal("0", store.CurrentTickets);
            }
        }
    }
}
