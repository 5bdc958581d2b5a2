using System;
using System.IO;
using System.Linq;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.DataPersistance;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Systems;
using NortaTec.Adventures.Systems.Achievements;
using NortaTec.Adventures.Systems.Combat.Interfaces;
using NortaTec.Adventures.Systems.User;
using NortaTec.Adventures.Systems.User.Interfaces;
using NortaTec.Core.Services;
using NortaTec.Core.Threading;
using NortaTec.Core.Threading.Interfaces;

namespace NortaTecAdventures.Tests.Systems
{
    /// <summary>
    /// Joins the systems the way the start does (ApplicationViewModel's registrations and
    /// InitializeSystems, then the metadata step), over the sample data and a fresh persistent folder.
    /// </summary>
    public sealed class SystemsFixture : IDisposable
    {
        public const string IpId = "Cthulhu";
        public const string Jack = "6f1c2a9e-3b7d-4e51-9a0c-1d2e3f405161";

        public string Root { get; }
        public string StreamingPath { get; }
        public string PersistentPath { get; }
        public IDataPersistanceSystem Dps { get; }

        public SystemsFixture()
        {
            Root = FindRoot();
            StreamingPath = Path.Combine(Root, "002_Assets", "StreamingAssets");
            PersistentPath = Path.Combine(Path.GetTempPath(), "nortatec-systems-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(PersistentPath);

            Provider.Register<ITaskManager>(new TaskManager());
            Provider.Register<ICacheManager>(new StreamingIpCache(Path.Combine(StreamingPath, "IP_Data")));
            var dataLoader = new FileSystemDataLoader { EnableEncryption = true, AllowPlainTextRetry = true };
            Provider.Register<IDataLoader>(dataLoader);
            Dps = new DataPersistanceSystem(new BaseDataPeristanceConfig
            {
                ApplicationVersion = "1.0",
                StreamingDataPath = StreamingPath,
                PersistantDataPath = PersistentPath,
            }, dataLoader);
            Provider.Register<IDataPersistanceSystem>(Dps);
            Provider.Register<ICharacterManager>(new CharacterManager());
            Provider.Register<IAdventureEngine>(new AdventureEngine());
            Provider.Register<IUserSystem>(new UserSystem());
            Provider.Register<IAchievementSystem>(new AchievementSystem());

            Provider.Get<IUserSystem>().Initialize();
            Provider.Get<IAdventureEngine>().Initialize();
            Provider.Get<IAchievementSystem>().Initialize(IpId);

            Dps.LoadIpConfiguration(IpConfigurationPath(IpId));
            Dps.CopyOverDefaultCharacters();
            Provider.Get<ICharacterManager>().Initialize();
            Provider.Get<ICombatSystem>().InitializeProcessors();
        }

        public Adventure LoadAdventure(string adventureId)
        {
            return Dps.LoadAdventure(Path.Combine(StreamingPath, "IP_Data", IpId, "Adventures", adventureId + ".lua"));
        }

        public string IpConfigurationPath(string ipId)
        {
            return Path.Combine(StreamingPath, "IP_Data", ipId, "Metadata", "IpConfiguration.lua");
        }

        /// <summary>
        /// A fresh copy of a default character under a new id, so each test has its own logs.
        /// </summary>
        public Character NewCharacter(string guid = Jack)
        {
            Character character = Dps.LoadAllCharacters().First(c => c.Guid == Guid.Parse(guid));
            character.Guid = Guid.NewGuid();
            return character;
        }

        public void Dispose()
        {
            try
            {
                Directory.Delete(PersistentPath, true);
            }
            catch (IOException)
            {
            }
        }

        private static string FindRoot()
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "NortaTecAdventures.sln")))
            {
                dir = dir.Parent;
            }
            return dir.FullName;
        }
    }
}
