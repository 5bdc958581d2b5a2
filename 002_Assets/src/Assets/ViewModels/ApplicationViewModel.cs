/*
 * Acts as the application root. The constructor registers every service with Provider, subscribes
 * to signals, initializes the services, runs the first-run check and starts auto-login, in that
 * order. A UserLoggedIn signal with autoLogin true sets up shared-adventure storage and loads
 * metadata. When metadata arrives, the top-level screens are registered, character and combat
 * systems are initialized, a delayed completion signal is queued and the app goes to
 * ChooseAdventure. TopLevelView holds the current screen model, and every screen change passes
 * through NavigateToTopLevelViewModel so INavigatable models get their away/to callbacks.
 */
using Assets.Scripts;
using Assets.Scripts.Interfaces;
using Assets.Utilities;
using NortaTec.Adventures.Data;
using NortaTec.Adventures.Data.AdventureLogs.Interfaces;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureSignals;
using NortaTec.Adventures.Data.CloudDataManagement;
using NortaTec.Adventures.Data.DataPersistance;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Signals;
using NortaTec.Adventures.Systems;
using NortaTec.Adventures.Systems.Achievements;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using NortaTec.Adventures.Systems.Combat.Interfaces;
using NortaTec.Adventures.Systems.Templatization;
using NortaTec.Adventures.Systems.Templatization.Interfaces;
using NortaTec.Adventures.Systems.User.Interfaces;
using NortaTec.Core.ErrorHandling;
using NortaTec.Core.Services;
using NortaTec.Core.Signals;
using NortaTec.Core.Threading;
using NortaTec.Core.Threading.Interfaces;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.ViewModels
{
    /// <summary>
    /// an instance of this class is probably not what we want as it holds on to 
    /// EVERYTHING for the entire application.
    /// </summary>
    public class ApplicationViewModel
    {
        public const string ApplicationVersion = "0.1_Prototype";
        public const string IpId = "Cthulhu";

        /// <summary>
        /// Keys are boxed ints cast from ScreenKeys. A boxed enum value would not equal a boxed
        /// int, so lookups must cast too. The map is empty until metadata has loaded.
        /// </summary>
        private readonly Dictionary<object, object> m_registeredViewModels = new Dictionary<object, object>();

        public ApplicationViewModel()
        {
            ProfileTimer.Mark("ApplicationViewModel Constructor");

            // Services must be registered before InitializeSystems fetches them, and listeners
            // must be attached before BeginAutoLoginProcess can raise UserLoggedIn.
            this.RegisterSystemsWithProvider();
            this.RegisterForSignals();
            this.InitializeSystems();

            this.FirstRunCheck();

            ProfileTimer.Mark("ApplicationViewModel calling ILoginManager.BeginAutoLoginProcess");
            Provider.Get<ILoginManager>().BeginAutoLoginProcess();

        }

        public object TopLevelView { get; private set; }
        public IAdventureLogSystem AdventureLog { get; private set; }
        public IDataPersistanceSystem DataPersistance { get; private set; }
        public HamburgerMenuViewModel HamburgerNav { get; private set; }


        private void FirstRunCheck()
        {
            // The flag is only written here, never read. Default characters are copied on every
            // start, whatever the flag says.
            if (string.IsNullOrEmpty(PlayerPrefs.GetString("FirstTimeOpeningCoC")))
            {
                //defaults are being copied in the DataPersistanceManager
                PlayerPrefs.SetString("FirstTimeOpeningCoC", "true");
            }
            Provider.Get<IDataPersistanceSystem>().CopyOverDefaultCharacters(); //grab the files every time we start up so we have the right version, very fast
        }

        private void RegisterSystemsWithProvider()
        {
            // The same loader instance is registered as IDataLoader and handed to the persistence
            // system, so both share its encryption settings.
            var dataLoader = new Assets.Utilities.UnityDataLoader { EnableEncryption = true, AllowPlainTextRetry = true };
            Provider.Register<IDataLoader>(dataLoader);

            var config = new BaseDataPeristanceConfig
            {
                ApplicationVersion = ApplicationViewModel.ApplicationVersion,
                StreamingDataPath = Application.streamingAssetsPath,
                PersistantDataPath = Application.persistentDataPath,
            };
            this.DataPersistance = new DataPersistanceSystem(config, dataLoader);

            // FirstRunCheck later fetches this through Provider.Get<IDataPersistanceSystem>, so it
            // depends on this registration.
            Provider.Register(this.DataPersistance);

            Provider.Register<ICharacterManager>(new CharacterManager());
            Provider.Register<IAdventureEngine>(new AdventureEngine());
            Provider.Register<ICacheManager>(new CacheManager());
            Provider.Register<IAssetCache>(new AssetCache());
            Provider.Register<ITemplatizationManager>(new TemplatizationManager());
            Provider.Register<ILoginManager>(new PlayfabLoginManager());
            Provider.Register<IUserSystem>(new PlayfabUserManager());
            Provider.Register<IStoreManager>(new StoreManager());
            Provider.Register<IAchievementSystem>(new AchievementSystem());
            Provider.Register<ICooldownManager>(new CooldownManager());

            Provider.Register<HamburgerMenuViewModel>(new HamburgerMenuViewModel());


        }
	    


		/// <summary>
		/// The achievement system is initialized with IpId, and the store's catalog version is set
		/// to IpId after the store has initialized.
		/// </summary>
		private void InitializeSystems()
        {
            Provider.Get<ILoginManager>().Initialize();
            Provider.Get<ICacheManager>().Initialize();
            Provider.Get<IAssetCache>().Intialize();
            Provider.Get<IUserSystem>().Initialize();
            Provider.Get<IAdventureEngine>().Initialize();
            Provider.Get<ITemplatizationManager>().Initialize();
            Provider.Get<IStoreManager>().Initialize();
            Provider.Get<IAchievementSystem>().Initialize(ApplicationViewModel.IpId);
            Provider.Get<IStoreManager>().CurrentCatalogVersion = ApplicationViewModel.IpId;

            Provider.Get<ICooldownManager>().Initialize();

        }


        private void RegisterForSignals()
        {
            UserSignals.UserLoggedIn.AddListener(this.LoginCompleteHandler);
            // Signal payloads go straight to navigation. A key sent through SetTopLevelView must
            // be a registered boxed int.
            NavigationSignals.SetTopLevelView.AddListener((t) => NavigateToTopLevelView(t));
            NavigationSignals.SetTopLevelViewModel.AddListener((t) => NavigateToTopLevelViewModel(t));
            NavigationSignals.ChooseExistingCharacter.AddListener(() => NavigateToChooseExistingCharacter());
            NavigationSignals.AdventureScoreScreen.AddListener(NavigateToAdventureScore);
        }


        private void SetupSharedAdventureManager() {

            // This callback is process-wide for ServicePointManager. It accepts a server
            // certificate only when there are no SSL policy errors, and it is set before the
            // storage client is built.
            System.Net.ServicePointManager.ServerCertificateValidationCallback =
                (sender, certificate, chain, errors) => errors == System.Net.Security.SslPolicyErrors.None;

            // The storage account name and SAS token come from PlayFab title data, which is
            // available once login has completed.
            var storageAccountName = PlayFabSessionData.TitleData.GetOrEmpty("CreatorStorageName");
            var sasToken = PlayFabSessionData.TitleData.GetOrEmpty("CreatorStorageToken");

            var storageClient = new AzureStorageClient.Storage.StorageServiceClient<UnityWebRequestWrapper>()
                .SetAccountName(storageAccountName)
                .SetSASToken(sasToken);

            var sharedAdventureManager = new SharedAdventuresManager(IpId, storageClient);
            Provider.Register<SharedAdventuresManager>(sharedAdventureManager);


        }


        private void LoginCompleteHandler(bool autoLogin) {
            ProfileTimer.Mark("ApplicationViewModel.LoginCompleteHandler");

            // A login that is not automatic sets up nothing here.
            if (autoLogin) {

                this.SetupSharedAdventureManager();

                //SERVICE: Load Meta Data
                var metaDataLoader = new MetaDataLoader();
                metaDataLoader.LoadMetaData(IpId, LoadMetaDataCompleteHandler);
            }
        }

        private void LoadMetaDataCompleteHandler(CacheAssetGroup result)
        {
            ProfileTimer.Mark("ApplicationViewModel.LoadMetaDataCompleteHandler");

            Debug.Log("IpUpdate Result Complete: " + result);

            this.RegisterTopLevelViewModels();
            Provider.Get<ICharacterManager>().Initialize();
            Provider.Get<ICombatSystem>().InitializeProcessors();

            // This is queued with a delay of 1000, so progress completion and
            // ApplicationInitialized are dispatched after the synchronous navigation below has
            // already run.
            Provider.Get<ITaskManager>().QueueDelayOnMain(() => {
                ProgressIndicatorSignals.CompleteProgress.Dispatch(result);
                ApplicationSignals.ApplicationInitialized.Dispatch();
            }, 1000);
            
            // HamburgerNav is filled only at this point, so it stays null until metadata has
            // loaded.
            HamburgerNav = Provider.Get<HamburgerMenuViewModel>();
            NavigateToTopLevelView((int)ScreenKeys.ChooseAdventure);
            UserSignals.AllCharactersReset.Dispatch(true);
            
        }

        private void NavigateToChooseExistingCharacter() {
            NavigateToTopLevelView((int)ScreenKeys.ExistingCharacters);
        }

        private void NavigateToAdventureScore(Dictionary<string, float> scoreElements, IAdventureContext adventureContext)
        {
            // The menu is hidden for the score screen. That view model is created fresh on each
            // call and never stored in the map.
            Provider.Get<HamburgerMenuViewModel>().isVisible = false;
            NavigateToTopLevelViewModel(new Assets.ViewModels.AdventureRunner.AdventureScoreViewModel(scoreElements, adventureContext));
        }

        /// <summary>
        /// Dictionary.Add throws on a duplicate key, so this must run only once, and a second
        /// metadata completion would throw.
        /// </summary>
        private void RegisterTopLevelViewModels()
        {
            this.m_registeredViewModels.Add((int)ScreenKeys.ChooseAdventure, new ChooseAdventureViewModel());
            this.m_registeredViewModels.Add((int)ScreenKeys.CreateCharacter, new CharacterCreation.CharacterCreationViewModel());
            this.m_registeredViewModels.Add((int)ScreenKeys.ExistingCharacters, new ExistingCharactersViewModel());
            this.m_registeredViewModels.Add((int)ScreenKeys.AdventureRunner, new Assets.ViewModels.AdventureRunner.AdventureViewModel());
        }


        private void NavigateToTopLevelView(object viewKey) {
            // The indexer throws KeyNotFoundException for any key not registered, including a key
            // passed before metadata loads.
            this.NavigateToTopLevelViewModel(this.m_registeredViewModels[viewKey]);
        }

        /// <summary>
        /// The old model gets NavigatedAway before TopLevelView is replaced, then the new one gets
        /// NavigatedTo. Models that are not INavigatable skip these calls, and navigating to the
        /// same instance triggers both on it.
        /// </summary>
        private void NavigateToTopLevelViewModel(object viewModel) {
            var oldViewModel = this.TopLevelView as Assets.ViewModels.Interfaces.INavigatable;
            if (oldViewModel != null) { oldViewModel.NavigatedAway(); }

            this.TopLevelView = viewModel;

            var newViewModel = this.TopLevelView as Assets.ViewModels.Interfaces.INavigatable;
            if (newViewModel != null) { newViewModel.NavigatedTo(); }
        }
    }
}
