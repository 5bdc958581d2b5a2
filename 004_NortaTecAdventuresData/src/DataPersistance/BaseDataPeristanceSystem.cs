/*
 * Loads and saves game data as Lua files under two roots from the config, a streaming path and a
 * persistent path. Construction registers the data types with one shared Lua type-name mapping and
 * then loads the attribute definitions from the core folder, so the mapping and the config paths
 * must be ready before any load. Subclasses call the protected Load and Save helpers. Each helper
 * resolves a folder, creating it when needed, joins it with the file name, and hands the full path
 * to a short-lived loader built on the shared data loader and mapping. The loaded attribute
 * definitions are also published to a static field on AdventureObject.
 */
using System;
using System.Collections.Generic;
using System.IO;

using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;

namespace NortaTec.Adventures.Data.DataPersistance
{
    public abstract class BaseDataPeristanceSystem
    {
        /// <summary>
        /// Kept by reference, so the path properties below reflect later changes to this object's
        /// public fields.
        /// </summary>
        protected readonly BaseDataPeristanceConfig Config;
        protected readonly IDataLoader DataLoader;
        /// <summary>
        /// One mapping instance is passed to the list, dictionary and attribute loaders and to item
        /// saves, so types registered in the constructor are known to all of them.
        /// </summary>
        protected readonly IObjectToStringMapping LuaObjectToStringMapping;

        /// <summary>
        /// Set during construction by LoadCoreData; the same dictionary instance is also assigned
        /// to AdventureObject.AttributeDefinitions.
        /// </summary>
        public IDictionary<string, AdventureAttributeDefinition> AttributeDefinitions { get; private set; }

        public string ApplicationVersion
        {
            get { return Config.ApplicationVersion; }
        }

        public string PersistanceDataPath
        {
            get { return Config.PersistantDataPath; }
        }

        public string StreamingDataPath
        {
            get { return Config.StreamingDataPath; }
        }

        /// <summary>
        /// Order matters: the mapping is filled before LoadCoreData because the attribute loader is
        /// given it. LoadCoreData runs inside the constructor, so a null StreamingDataPath makes
        /// Path.Combine throw here and construction fails.
        /// </summary>
        protected BaseDataPeristanceSystem(BaseDataPeristanceConfig config, IDataLoader dataLoader)
        {
            Config = config;
            DataLoader = dataLoader;

            LuaObjectToStringMapping = new LuaObjectToStringMapping();
            RegisterLuaObjectToStringMappings();

            Console.WriteLine("Streaming Data Path: " + Config.StreamingDataPath);
            Console.WriteLine("Persistant Data Path: " + Config.PersistantDataPath);
            LoadCoreData();
        }

        /// <summary>
        /// Pairs each data type with the name string the Lua mapping uses for it. Keep the strings
        /// exactly as written, spelling and case included, because changing one changes the name
        /// used for that type by every loader and saver created here.
        /// </summary>
        private void RegisterLuaObjectToStringMappings()
        {
            LuaObjectToStringMapping.RegisterType<UserProfile>("userProfile");

            LuaObjectToStringMapping.RegisterType<StyleConfiguration>("styleconfiguration");
            LuaObjectToStringMapping.RegisterType<Character>("character");
            LuaObjectToStringMapping.RegisterType<CharacterRace>("characterRace");
            LuaObjectToStringMapping.RegisterType<CharacterType>("characterType");
            LuaObjectToStringMapping.RegisterType<HeroPortraitDefinition>("heroPortrait");
            LuaObjectToStringMapping.RegisterType<Gender>("gender");

            LuaObjectToStringMapping.RegisterType<Adventure>("adventure");
            LuaObjectToStringMapping.RegisterType<Room>("room");

            LuaObjectToStringMapping.RegisterType<GotoRoomEvent>("gotoRoom");
            LuaObjectToStringMapping.RegisterType<ChoiceEvent>("choice");
            LuaObjectToStringMapping.RegisterType<CompleteAdventureEvent>("completeAdventure");
            LuaObjectToStringMapping.RegisterType<SavingRollEvent>("savingRoll");
            LuaObjectToStringMapping.RegisterType<ModifyAttributeEvent>("modifyAttribute");
            LuaObjectToStringMapping.RegisterType<DisplayGroupEvent>("displayGroup");
            LuaObjectToStringMapping.RegisterType<AquireItemEvent>("aquireItem");
            LuaObjectToStringMapping.RegisterType<DiceRollEvent>("diceRoll");
            LuaObjectToStringMapping.RegisterType<DeadCheckEvent>("deadCheck");
            LuaObjectToStringMapping.RegisterType<CombatEvent>("combat");
            LuaObjectToStringMapping.RegisterType<WanderingMonsterEvent>("wanderingMonster");
            LuaObjectToStringMapping.RegisterType<GenerateItemsEvent>("generateItems");
            LuaObjectToStringMapping.RegisterType<SetTagEvent>("setTag");
            LuaObjectToStringMapping.RegisterType<SetTagFromLookupEvent>("setTagFromLookup");
            LuaObjectToStringMapping.RegisterType<QueryEvent>("query");
            LuaObjectToStringMapping.RegisterType<QueryAchievementEvent>("queryAchievement");
            LuaObjectToStringMapping.RegisterType<ExecuteEventGroupEvent>("executeEventGroup");
            LuaObjectToStringMapping.RegisterType<UnAcquireItemsEvent>("unaquireItem");
            LuaObjectToStringMapping.RegisterType<AchievementEvent>("achievement");
            LuaObjectToStringMapping.RegisterType<EventAchievment>("eventAchievement");
            LuaObjectToStringMapping.RegisterType<ItemAchievement>("itemAchievement");
            LuaObjectToStringMapping.RegisterType<AttributeAchievement>("attributeAchievement");
            LuaObjectToStringMapping.RegisterType<QueryCoinValueEvent>("queryCoinValueEvent");
            LuaObjectToStringMapping.RegisterType<CompleteEventGroupEvent>("completeEventGroup");

            LuaObjectToStringMapping.RegisterType<ItemGeneratorDefinition>("itemGenerator");
            LuaObjectToStringMapping.RegisterType<RollStringLookupTable>("rollStringLookup");
            LuaObjectToStringMapping.RegisterType<Monster>("monster");

            // AchievementCriteria Classes - Start
            LuaObjectToStringMapping.RegisterType<AchievementCriteria>("achievementResult");
            LuaObjectToStringMapping.RegisterType<SingleCriteria>("singleResult");
            LuaObjectToStringMapping.RegisterType<RangeCriteria>("rangeResult");

            LuaObjectToStringMapping.RegisterType<GreaterThanCriteria>("greaterThanResult");
            LuaObjectToStringMapping.RegisterType<LessThanCriteria>("lessThanResult");
            LuaObjectToStringMapping.RegisterType<GreaterThanOrEqualCriteria>("greaterThanOrEqualResult");
            LuaObjectToStringMapping.RegisterType<LessThanOrEqualCriteria>("lessThanOrEqualResult");
            // AchievementCriteria Classes - End

            LuaObjectToStringMapping.RegisterType<CooldownManagerStoredData>("cooldownManagerStoredData");
        }

        /// <summary>
        /// Called only from the constructor. Because AdventureObject.AttributeDefinitions is
        /// static, it ends up holding the definitions of whichever system was constructed last.
        /// </summary>
        private void LoadCoreData()
        {
            Console.WriteLine("Loading Core Data for BaseDataPersistanceSystem");
            AttributeDefinitions = LoadAttributeDefinitions();
            AdventureObject.AttributeDefinitions = AttributeDefinitions;
        }

        /// <summary>
        /// Always reads from the streaming root. With the default config the file is
        /// StreamingDataPath/Core/AdventureAttributes.lua.
        /// </summary>
        protected IDictionary<string, AdventureAttributeDefinition> LoadAttributeDefinitions()
        {
            var coreFolder = EnsureStreamingFolderExists(Config.CoreFolderName);
            var attributeFile = Path.Combine(coreFolder, Config.AttributeDefinitionFileName);
            var loader = new LuaAttributeDefinitionLoader(DataLoader, LuaObjectToStringMapping);
            return loader.Load(attributeFile);
        }

        /// <summary>
        /// usePersistantData picks the root: true reads under PersistantDataPath, false under
        /// StreamingDataPath. dataName goes to the loader along with the full path.
        /// </summary>
        protected IList<TValue> LoadList<TValue>(string dataName, string foldername, string fileName, bool usePersistantData)
        {
            var folder = usePersistantData ? EnsurePersistantFolderExists(foldername) : EnsureStreamingFolderExists(foldername);
            var fullPath = Path.Combine(folder, fileName);
            var loader = new LuaLoadItemsToList<TValue>(dataName, DataLoader, LuaObjectToStringMapping);
            return loader.Load(fullPath);
        }

        /// <summary>
        /// Writes to the same path LoadList would read for the same folder, file and flag, so a
        /// list saved with usePersistantData true must also be loaded with it true.
        /// </summary>
        protected void SaveList<TValue>(List<TValue> items, string dataName, string foldername, string fileName, bool usePersistantData)
        {
            var folder = usePersistantData ? EnsurePersistantFolderExists(foldername) : EnsureStreamingFolderExists(foldername);
            var fullPath = Path.Combine(folder, fileName);
            var loader = new LuaLoadItemsToList<TValue>(dataName, DataLoader, LuaObjectToStringMapping);
            loader.Save(items, fullPath);
        }

        /// <summary>
        /// Dictionary loads always use the streaming root. keyFunction computes each entry's key
        /// from a loaded value.
        /// </summary>
        protected IDictionary<TKey, TValue> LoadDictionary<TKey, TValue>(string dataName, Func<TValue, TKey> keyFunction, string foldername, string fileName)
        {
            var folder = EnsureStreamingFolderExists(foldername);
            var fullPath = Path.Combine(folder, fileName);
            return this.LoadExplicitDictionary(dataName, keyFunction, fullPath);
        }

        /// <summary>
        /// Takes a complete path and skips folder resolution, so no directory is created for it.
        /// </summary>
        protected IDictionary<TKey, TValue> LoadExplicitDictionary<TKey, TValue>(string dataName, Func<TValue, TKey> keyFunction, string fullPath)
        {
            var loader = new LuaLoadItemsToDictionary<TKey, TValue>(dataName, keyFunction, DataLoader, LuaObjectToStringMapping);
            return loader.Load(fullPath);
        }

        /// <summary>
        /// Saves under the streaming root, the same folder LoadDictionary reads.
        /// </summary>
        protected void SaveDictionary<TKey, TValue>(string dataName, Dictionary<TKey, TValue> dictionary, string foldername, string fileName)
        {
            var folder = EnsureStreamingFolderExists(foldername);
            var fullPath = Path.Combine(folder, fileName);
            var loader = new LuaLoadItemsToDictionary<TKey, TValue>(dataName, DataLoader, LuaObjectToStringMapping);
            loader.Save(dictionary, fullPath);
        }

        /// <summary>
        /// Single-item counterpart of LoadDictionary, with the folder resolved under the streaming
        /// root.
        /// </summary>
        protected T LoadItem<T>(string dataName, string foldername, string fileName)
        {
            var folder = EnsureStreamingFolderExists(foldername);
            var fullPath = Path.Combine(folder, fileName);
            return this.LoadExplicitItem<T>(dataName, fullPath);
        }

        /// <summary>
        /// Unlike the list and dictionary loaders, LuaLoadItem is built here without the shared
        /// mapping; only its Save call receives it.
        /// </summary>
        protected T LoadExplicitItem<T>(string dataName, string fullPath)
        {
            var loader = new LuaLoadItem<T>(dataName, DataLoader);
            return loader.Load(fullPath);
        }

        /// <summary>
        /// Writes under the streaming root; SavePersistantItem writes under the persistent one.
        /// </summary>
        protected void SaveItem<T>(string dataName, T data, string foldername, string fileName)
        {
            var folder = EnsureStreamingFolderExists(foldername);
            var fullPath = Path.Combine(folder, fileName);
            var loader = new LuaLoadItem<T>(dataName, DataLoader);
            loader.Save(dataName, data, fullPath, LuaObjectToStringMapping);
        }

        /// <summary>
        /// Same as LoadItem, but rooted at PersistantDataPath.
        /// </summary>
        protected T LoadPersistantItem<T>(string dataName, string foldername, string fileName)
        {
            var folder = EnsurePersistantFolderExists(foldername);
            var fullPath = Path.Combine(folder, fileName);
            return this.LoadExplicitItem<T>(dataName, fullPath);
        }

        /// <summary>
        /// The only public save helper. It pairs with LoadPersistantItem, which reads the same path
        /// for the same folder and file names.
        /// </summary>
        public void SavePersistantItem<T>(string dataName, T data, string foldername, string fileName)
        {
            var folder = EnsurePersistantFolderExists(foldername);
            var fullPath = Path.Combine(folder, fileName);
            var loader = new LuaLoadItem<T>(dataName, DataLoader);
            loader.Save(dataName, data, fullPath, LuaObjectToStringMapping);
        }

        /// <summary>
        /// Only checks for the folder; unlike EnsureStreamingFolderExists, it never creates it.
        /// </summary>
        protected bool DoesStreamingFolderExist(string folderName)
        {
            var fullFolderPath = Path.Combine(Config.StreamingDataPath, folderName);
            return Directory.Exists(fullFolderPath);
        }

        protected string EnsureStreamingFolderExists(string folderName)
        {
            var fullFolderPath = Path.Combine(Config.StreamingDataPath, folderName);
            return EnsureFolderExists(fullFolderPath);
        }

        protected string EnsurePersistantFolderExists(string folderName)
        {
            var fullFolderPath = Path.Combine(Config.PersistantDataPath, folderName);
            return EnsureFolderExists(fullFolderPath);
        }

        /// <summary>
        /// Returns the path unchanged in every case. A path containing "://" is treated as a URI,
        /// so no directory check or creation is tried for it. Any other path has its directory
        /// created when absent, including missing parent folders.
        /// </summary>
        protected string EnsureFolderExists(string fullFolderPath)
        {
            if (!fullFolderPath.Contains("://"))
            {
                if(!Directory.Exists(fullFolderPath))
                {
                    Directory.CreateDirectory(fullFolderPath);
                }
            }
            return fullFolderPath;
        }
    }
}
