using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Scripts.Interfaces;
using NortaTec.Adventures.Data.AdventureSignals;
using NortaTec.Adventures.Data.DataPersistance;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Systems.User.Interfaces;
using NortaTec.Core.Services;
using NortaTec.Core.Threading;
using UnityEngine;
using Xunit;

namespace NortaTecAdventures.Tests.Assets
{
    /// <summary>
    /// The login, user and store managers on the PlayFab stand-in, registered as
    /// ApplicationViewModel registers them.
    /// </summary>
    [Collection("Provider")]
    public class PlayFabManagerTests : IDisposable
    {
        private readonly string m_folder = Path.Combine(Path.GetTempPath(), "playfab-" + Guid.NewGuid().ToString("N"));
        private readonly PlayfabUserManager m_users = new PlayfabUserManager();
        private readonly PlayfabLoginManager m_login = new PlayfabLoginManager();
        private readonly StoreManager m_store = new StoreManager();
        private readonly List<bool> m_logins = new List<bool>();

        public PlayFabManagerTests()
        {
            Application.persistentDataPath = Path.Combine(m_folder, "persistent");
            var dataLoader = new FileSystemDataLoader { EnableEncryption = true, AllowPlainTextRetry = true };
            var config = new BaseDataPeristanceConfig
            {
                ApplicationVersion = "1.0-test",
                StreamingDataPath = Path.Combine(m_folder, "streaming"),
                PersistantDataPath = Application.persistentDataPath
            };
            Provider.Register<IDataPersistanceSystem>(new DataPersistanceSystem(config, dataLoader));
            Provider.Register<ILoginManager>(m_login);
            Provider.Register<IUserSystem>(m_users);
            Provider.Register<IStoreManager>(m_store);
            m_login.Initialize();
            m_users.Initialize();
            m_store.Initialize();
            m_store.CurrentCatalogVersion = "Cthulhu";
            UserSignals.UserLoggedIn.AddListener(m_logins.Add);
        }

        public void Dispose()
        {
            UserSignals.UserLoggedIn.RemoveListener(m_logins.Add);
            Directory.Delete(m_folder, true);
        }

        [Fact]
        public void AutoLogin_FillsSessionProfileAndStore_AndEveryPurchaseAnswersUnpaid()
        {
            m_login.BeginAutoLoginProcess();

            Assert.Equal(new[] { true }, m_logins);
            Assert.Equal("devstoreaccount1", PlayFabSessionData.TitleData["CreatorStorageName"]);
            Assert.Contains("sig=", PlayFabSessionData.TitleData["CreatorStorageToken"]);
            Assert.Equal(PlayFabSessionData.PlayFabId, m_users.CurrentUserProfile.AccountId);
            Assert.Equal(0, m_users.CurrentUserProfile.CurrentCurrencyPrimary);
            Assert.Equal(0, m_users.CurrentUserProfile.CurrentCurrencySecondary);

            Assert.True(m_store.IsStoreLoaded);
            Assert.True(m_store.IsStoreOnline);
            var adventure = m_store.Adventures.First();
            Assert.All(m_store.Adventures, a => Assert.False(a.PlayerOwned));
            // A price of 0 would let the lobby buy or play without asking.
            Assert.All(m_store.Adventures, a => Assert.True(a.CurrencyPrimaryCost > 0 && a.SinglePlayCurrencySecondaryCost > 0));
            Assert.NotEmpty(m_store.Bundles);
            Assert.Same(m_store, Provider.Get<IAdManager>());
            Assert.False(m_store.RewardedVideoAvailable);

            var results = new List<ActionAttemptResult>();
            m_store.PurchaseItemWithCurrencyPrimary(adventure, results.Add);
            m_store.SubtractUserCurrencySecondary(1, results.Add);
            foreach (var bundle in m_store.Bundles)
            {
                m_store.PurchaseBundle(bundle, results.Add);
            }

            Assert.Equal(2 + m_store.Bundles.Count, results.Count);
            Assert.All(results, r => Assert.False(r.Success));
            Assert.False(adventure.PlayerOwned);
            Assert.Empty(PlayFabSessionData.UserInventory);
            Assert.Equal(0, m_users.CurrentUserProfile.CurrentCurrencyPrimary);
        }

        [Fact]
        public void EmailLogin_NeedsTheAddedCredentials_AndLogoutLeavesTheAccount()
        {
            var email = Guid.NewGuid().ToString("N") + "@example.com";
            var results = new List<ActionAttemptResult>();
            m_login.BeginAutoLoginProcess();
            var accountPlayer = PlayFabSessionData.PlayFabId;

            m_login.LoginWithEmail(results.Add, email, "secret1");
            Assert.False(results.Last().Success);
            Assert.False(string.IsNullOrEmpty(results.Last().ErrorMessage));

            m_login.AddUsernameAndPassword(results.Add, "ada", "secret1", email);
            Assert.True(results.Last().Success);
            Assert.True(m_login.IsRegisteredUser);
            Assert.Equal(email, m_users.CurrentUserProfile.EmailAddress);

            m_login.Logout(results.Add);
            Assert.True(results.Last().Success);
            Assert.False(m_login.IsRegisteredUser);
            Assert.NotEqual(accountPlayer, PlayFabSessionData.PlayFabId);

            m_login.LoginWithEmail(results.Add, email, "wrong");
            Assert.False(results.Last().Success);
            m_login.LoginWithEmail(results.Add, email, "secret1");
            Assert.True(results.Last().Success);
            Assert.True(m_login.IsRegisteredUser);
            Assert.Equal(accountPlayer, PlayFabSessionData.PlayFabId);
            // Only the first login was the automatic one.
            Assert.Equal(new[] { true, false, false }, m_logins);
        }
    }
}
