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
    /// InitializeSystems, then the metadata step), over the test data and a fresh persistent folder.
    /// </summary>
    public sealed class SystemsFixture : IDisposable
    {
        public const string IpId = "Cthulhu";

        public string StreamingPath { get; }
        public string PersistentPath { get; }
        public IDataPersistanceSystem Dps { get; }

        public SystemsFixture()
        {
            StreamingPath = Path.Combine(FindRoot(), "tests", "NortaTecAdventures.Tests", "Systems", "Data");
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

            Dps.LoadIpConfiguration(Path.Combine(StreamingPath, "IP_Data", IpId, "Metadata", "IpConfiguration.lua"));
            Dps.CopyOverDefaultCharacters();
            Provider.Get<ICharacterManager>().Initialize();
            Provider.Get<ICombatSystem>().InitializeProcessors();
        }

        public Adventure LoadAdventure(string adventureId)
        {
            return Dps.LoadAdventure(Path.Combine(StreamingPath, "IP_Data", IpId, "Adventures", adventureId + ".lua"));
        }

        /// <summary>
        /// A fresh copy of the sample character under a new id, so each test has its own logs.
        /// </summary>
        public Character NewCharacter()
        {
            Character character = Dps.LoadAllCharacters().First(c => c.Name == "Ada Marsh");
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
