/*
 * Loads and saves the game's Lua data files by handing full file paths to per-type Lua loaders,
 * most of which are built from the inherited DataLoader and LuaObjectToStringMapping. Read-only
 * content such as style, races, types, genders, portraits, lookup tables, adventures, bard scripts
 * and global achievements comes from a caller-given base path, streaming folders or a cache path.
 * Player data such as characters, the user profile, cooldown data, store data and creator
 * achievements lives in persistent folders reached through EnsurePersistantFolderExists.
 * LoadIpConfiguration stores its result in CurrentIpConfiguration and also fills static key arrays
 * on AdventureObject and Character, so it must run before CopyOverDefaultCharacters, which reads
 * CurrentIpConfiguration.IpId. Most save and delete methods catch every exception and report
 * success as a bool, while the core load methods let errors reach the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureSignals;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Core;
using NortaTec.Core.Services;

namespace NortaTec.Adventures.Data.DataPersistance
{
    /// <summary>
    /// The concrete persistence system; its public properties stay null until the matching load
    /// method has run, because the constructor only hands its arguments to the base class.
    /// </summary>
    public class DataPersistanceSystem : BaseDataPeristanceSystem,
        IDataPersistanceSystem
    {
        #region Constants
        /// <summary>
        /// Folder names are passed to EnsureStreamingFolderExists or EnsurePersistantFolderExists;
        /// the Characters folder holds both character files and the cooldown data file.
        /// </summary>
        private const string AdventureFolderName = "Adventures";
        private const string CharacterFolderName = "Characters";
        private const string DefaultCharacterFolderName = "DefaultCharacters";
        private const string UserProfileFolderName = "UserProfiles";
        // Config Files
        private const string IpConfigFileName = "IpConfiguration.lua";
        /// <summary>
        /// Style through lookup-table file names are joined with the basePath given to
        /// LoadCoreData; Merchant and StoreData are read relative to Config.CoreFolderName instead.
        /// </summary>
        private const string StyleConfigFileName = "StyleConfiguration.lua";
        private const string MerchantFileName = "Merchant.lua";
        private const string StoreDataFileName = "StoreData.lua";
        private const string CharacterRacesFileName = "CharacterRaces.lua";
        private const string CharacterTypesFileName = "CharacterTypes.lua";
        private const string GenedersFileName = "Genders.lua";
        private const string HeroPortaitDefinitionsFileName = "HeroPortraits.lua";
        private const string LookupTableFileName = "LookupTables.lua";
        /// <summary>
        /// The same file name is used in three places: the streaming core folder, a per-IP
        /// subfolder of the persistent core folder, and the IP's metadata cache path.
        /// </summary>
        private const string GlobalAchievementsFileName = "GlobalAchievements.lua";
        // Run Time Saved
        private const string CooldownManagerStoredDataFileName = "CooldownManagerStoredData.lua";
        private const string MetaData = "Metadata";
        /// <summary>
        /// There is one user profile file per persistent folder, so load, save and delete all
        /// address this single name.
        /// </summary>
        private const string UserProfileFileName = "UserProfile.lua";
        #endregion

        #region Initialization

        /// <summary>
        /// Set only by LoadIpConfiguration; CopyOverDefaultCharacters reads its IpId and fails into
        /// its catch block while this is still null.
        /// </summary>
        public NortaTec.Adventures.Data.AdventureModels.IpConfiguration CurrentIpConfiguration
        {
            get;
            private set;
        }
        /// <summary>
        /// Set only by LoadStyleConfiguration, just before the StylesLoaded signal is dispatched.
        /// </summary>
        public StyleConfiguration StyleConfig
        {
            get;
            private set;
        }
        /// <summary>
        /// This list and the next four properties are assigned by LoadCoreData and hold whatever
        /// their loaders returned.
        /// </summary>
        public IList<CharacterRace> AvailableCharacterRaces
        {
            get;
            private set;
        }
        public IList<CharacterType> AvailableCharacterTypes
        {
            get;
            private set;
        }
        public IList<Gender> AvailableGenders
        {
            get;
            private set;
        }
        public IList<HeroPortraitDefinition> AvailableHeroPortraitDefinitions
        {
            get;
            private set;
        }
        /// <summary>
        /// Keyed by each RollLookupTable's Name, as selected in LoadCoreData.
        /// </summary>
        public IDictionary<string, RollLookupTable> LookupTables
        {
            get;
            private set;
		}

		public DataPersistanceSystem(BaseDataPeristanceConfig config, IDataLoader dataLoader)
            : base(config, dataLoader)
        {
        }

        /// <summary>
        /// Steps run in a fixed order, and none is caught, so an exception stops the sequence and
        /// leaves the later properties unassigned. Style loads first, so StylesLoaded listeners run
        /// before the character lists and lookup tables are set.
        /// </summary>
        public void LoadCoreData(string basePath)
        {
            LoadStyleConfiguration(basePath);
            AvailableCharacterTypes = LoadCharacterTypes(basePath);
            AvailableCharacterRaces = LoadCharacterRaces(basePath);
            AvailableGenders = LoadGenders(basePath);
            AvailableHeroPortraitDefinitions = LoadHeroPortraitDefinitions(basePath);
            // "rollLookup" and the key selector go to the inherited LoadExplicitDictionary
            // together with the full lookup-table file path.
            LookupTables = LoadExplicitDictionary<string, RollLookupTable>("rollLookup", t => t.Name,
                Path.Combine(basePath, LookupTableFileName));
        }

        /// <summary>
        /// Unlike LoadCoreData, path here is the configuration file itself rather than a folder.
        /// </summary>
        public IpConfiguration LoadIpConfiguration(string path)
        {
            CurrentIpConfiguration = LoadExplicitItem<IpConfiguration>("ipconfiguration",
                path);

            // These indexers read fixed group names, so the loaded configuration must contain
            // PrimaryAttributes, AddsAttributes, DifficultyAttributes, DeathCheckAttributes and
            // MonsterDeathCheckAttributes.
            // Nothing here catches a failure, so any error reaches the caller.
            AdventureObject.PrimeAttributeKeys = CurrentIpConfiguration.AdventureAttributeGroups["PrimaryAttributes"].ToArray();
            // Each ToArray builds a new array, so later changes to the configuration's group lists
            // do not reach these static keys, which every AdventureObject shares.
            AdventureObject.AddsAttributeKeys = CurrentIpConfiguration.AdventureAttributeGroups["AddsAttributes"].ToArray();
            AdventureObject.CombatAttributeKeys = CurrentIpConfiguration.CombatValues;
            AdventureObject.DifficultyAttributeKeys = CurrentIpConfiguration.AdventureAttributeGroups["DifficultyAttributes"].ToArray();
            AdventureObject.AddsOverValue = CurrentIpConfiguration.AddsOverValue;
            AdventureObject.DifficultyValues = CurrentIpConfiguration.DifficultyValues;
            AdventureObject.DeathCheckAttributes = CurrentIpConfiguration.AdventureAttributeGroups["DeathCheckAttributes"].ToArray();
            AdventureObject.MonsterDeathCheckAttributes = CurrentIpConfiguration.AdventureAttributeGroups["MonsterDeathCheckAttributes"].ToArray();

            // Also static, so one loaded IP configuration sets the level table for every
            // Character.
            Character.LevelToAPTable = CurrentIpConfiguration.LevelToAPTable;
            // Returns the same instance now stored in CurrentIpConfiguration.
            return CurrentIpConfiguration;
        }

        /// <summary>
        /// Public so style can be reloaded alone; each call builds a new loader and dispatches
        /// StylesLoaded again.
        /// </summary>
        public void LoadStyleConfiguration(string basePath)
        {
            string style = Path.Combine(basePath, StyleConfigFileName);
            var loadStyleConfigaration = new LuaStyleConfigurationLoader(DataLoader,
                LuaObjectToStringMapping);
            // StyleConfig is assigned before the dispatch, so listeners reading the property see
            // the new value.
            StyleConfig = loadStyleConfigaration.Load(style);

            // notify all listeners that the configuration has been loaded
            StyleSignals.StylesLoaded.Dispatch(StyleConfig);
        }

        /// <summary>
        /// These four helpers each join basePath with a fixed file name and return the new loader's
        /// result without filtering or catching errors.
        /// </summary>
        private IList<CharacterType> LoadCharacterTypes(string basePath)
        {
            string characterTypesPath = Path.Combine(basePath, CharacterTypesFileName);
            var characterTypesloader = new LuaCharacterTypesLoader(DataLoader,
                LuaObjectToStringMapping);
            return characterTypesloader.Load(characterTypesPath);
        }

        private IList<CharacterRace> LoadCharacterRaces(string basePath)
        {
            string characterRacePath = Path.Combine(basePath, CharacterRacesFileName);
            var characterRacesloader = new LuaCharacterRacesLoader(DataLoader,
                LuaObjectToStringMapping);
            return characterRacesloader.Load(characterRacePath);
        }

        private IList<Gender> LoadGenders(string basePath)
        {
            string gendersPath = Path.Combine(basePath, GenedersFileName);
            var characterGendersloader = new LuaGenderLoader(DataLoader, LuaObjectToStringMapping);
            return characterGendersloader.Load(gendersPath);
        }

        private IList<HeroPortraitDefinition> LoadHeroPortraitDefinitions(string basePath)
        {
            string heroPerseonaPath = Path.Combine(basePath,
                HeroPortaitDefinitionsFileName);
            var heroPersonaDefLoader = new LuaHeroPortaitDefinitionLoader(DataLoader,
                LuaObjectToStringMapping);
            return heroPersonaDefLoader.Load(heroPerseonaPath);
        }
        #endregion

        #region Adventures

        /// <summary>
        /// Streaming adventures come first, then persistent ones. Both folders are created if
        /// missing, and no duplicates are removed, so an adventure present in both appears twice.
        /// </summary>
        public IList<Adventure> LoadAllAdventures()
        {
            var ret = new List<Adventure>();
            ret.AddRange(LoadAllAdventuresFromPath(EnsureStreamingFolderExists(AdventureFolderName)));
            ret.AddRange(LoadAllAdventuresFromPath(EnsurePersistantFolderExists(AdventureFolderName)));

            return ret;
        }

        /// <summary>
        /// Only the persistent folder is read; streaming adventures are left out.
        /// </summary>
        public IList<Adventure> LoadPreviewAdventures()
        {
            return LoadAllAdventuresFromPath(EnsurePersistantFolderExists(AdventureFolderName));
        }

        /// <summary>
        /// The path is used exactly as given; no folder is looked up or created.
        /// </summary>
        public Adventure LoadAdventure(string path)
        {
            var loader = new LuaAdventureLoader(DataLoader, LuaObjectToStringMapping);
            return loader.LoadAdventure(path);
        }

        /// <summary>
        /// Files whose loader result is null are skipped. An exception from the loader propagates
        /// and discards the list built so far.
        /// </summary>
        private IList<Adventure> LoadAllAdventuresFromPath(string path)
        {
            var ret = new List<Adventure>();
            // Only files matching the ".lua" extension are returned by the data loader.
            string[] files = DataLoader.GetFileList(path, ".lua");

            var adventureLoader = new LuaAdventureLoader(DataLoader, LuaObjectToStringMapping);

            foreach (string adventureFile in files)
            {
                var adventure = adventureLoader.LoadAdventure(adventureFile);

                if (adventure != null)
                {
                    ret.Add(adventure);
                }
            }

            return ret;
        }
        #endregion

        #region BardScripts
        /// <summary>
        /// path is joined to Config.StreamingDataPath with a forward slash via string.Format, for
        /// example "Data" and "Bard" give "Data/Bard"; this folder is not created. This loader
        /// takes only DataLoader, not the string mapping.
        /// </summary>
        public IList<BardScript> LoadBardScriptsInPath(string path)
        {
            var ret = new List<BardScript>();
            string bardScriptPath = string.Format("{0}/{1}",
                Config.StreamingDataPath, path);
            string[] files = DataLoader.GetFileList(bardScriptPath, ".lua");

            var bardScriptLoader = new LuaBardScriptLoader(DataLoader);

            foreach (string bardScriptFile in files)
            {
                var bardScript = bardScriptLoader.LoadBardScript(bardScriptFile);

                if (bardScript != null)
                {
                    ret.Add(bardScript);
                }
            }

            return ret;
        }
        #endregion

        #region Characters
        /// <summary>
        /// Verify that the persistant file system for characters has the default characters.
        /// If it does not, copy the cached files into the persistant file system.
        /// </summary>
        public void VerifyIpDefaultCharacters(String cachePath)
        {
			// Every exception is written to the console and swallowed, so callers get no signal of
			// failure; copies made before an error stay in place.
			try
			{
				string cachedDefaultCharacterPath = cachePath;
				// Creates the persistent Characters folder if needed, so the later saves have a
				// target.
				string persistantCharacterPath = EnsurePersistantFolderExists(CharacterFolderName);

				// get all the files in the cache folder
				string[] cachedDefaultCharacters = DataLoader.GetFileList(cachedDefaultCharacterPath, ".lua");

				// only pull down files we do not have already
				List<string> persistantCharacterList = DataLoader.GetFileList(persistantCharacterPath, ".lua").ToList<string>();

				// get a list of just the file names
				List<string> existingCharacterFileNames = new List<string>();
				// Only bare file names are kept so they can be compared with cache file names and
				// Guid-based names; List.Contains compares them with case-sensitive ordinal
				// equality.
				foreach (string s in persistantCharacterList)
				{
					existingCharacterFileNames.Add(Path.GetFileName(s));
				}

				// One loader instance serves both the loads and the saves in the loop.
				LuaCharacterLoader characterLoader = new LuaCharacterLoader(DataLoader,
					LuaObjectToStringMapping);

				foreach (var defaultCharacterFile in cachedDefaultCharacters)
				{
					// A cached file is skipped when a persistent file with the same file name
					// exists. The copy is written under the character's Guid, so a file with that
					// name is checked for as well.
					if (!existingCharacterFileNames.Contains(Path.GetFileName(defaultCharacterFile)))
					{
						// Loading happens only after the file-name check. For example, cache file
						// "hero.lua" holding Guid abc is skipped when either "hero.lua" or
						// "abc.lua" already exists in the persistent folder.
						var defaultCharacter = characterLoader.Load(defaultCharacterFile);
					    if (defaultCharacter != null && !existingCharacterFileNames.Contains(defaultCharacter.Guid + ".lua"))
					    {
					        characterLoader.Save(defaultCharacter,
					            Path.Combine(persistantCharacterPath, defaultCharacter.Guid + ".lua"));
					    }
					}
				}
			}
			catch (Exception e)
			{
				Console.WriteLine(e.ToString());
			}
        }

        /// <summary>
        /// Unlike the other listings, this one uses Directory.GetFiles directly, and it does no
        /// catching, so IO errors reach the caller.
        /// </summary>
        public List<Character> LoadAllCharacters()
        {
            var list = new List<Character>();
            string characterPath = EnsurePersistantFolderExists(CharacterFolderName);

            // The cooldown data file shares this folder, so it is passed to the character loader
            // too and kept only if the loader returns a non-null result.
            string[] characterFiles = Directory.GetFiles(characterPath, "*.lua");

            var characterLoader = new LuaCharacterLoader(DataLoader, LuaObjectToStringMapping);

            foreach (var characterFile in characterFiles)
            {
                var character = characterLoader.Load(characterFile);
                if (character != null)
                {
                    list.Add(character);
                }
            }

            return list;
        }

        /// <summary>
        /// Returns true even when nothing was copied. It returns false on any exception, including
        /// when CurrentIpConfiguration has not been loaded yet.
        /// </summary>
        public bool CopyOverDefaultCharacters()
		{
			try
			{
				// The source is the cache folder for the current IP's default characters, resolved
				// through the service provider.
				string cachedDefaultCharacterPath = Provider.Get<ICacheManager>().GetIpDataCachePath(CurrentIpConfiguration.IpId, AssetType.DefaultCharacter);
				string streamingDefaultCharacterPath = EnsureStreamingFolderExists(DefaultCharacterFolderName);
				string persistantCharacterPath = EnsurePersistantFolderExists(CharacterFolderName);

				// get all the files
				string[] defaultCharacters = DataLoader.GetFileList(cachedDefaultCharacterPath, ".lua");

				// Falls back to the streaming DefaultCharacters folder only when the cache listing
				// is null or empty; the two sources are never merged.
				if (defaultCharacters == null || defaultCharacters.Length == 0)
					defaultCharacters = DataLoader.GetFileList(streamingDefaultCharacterPath, ".lua");

				LuaCharacterLoader characterLoader = new LuaCharacterLoader(DataLoader,
					LuaObjectToStringMapping);

				foreach (var defaultCharacterFile in defaultCharacters)
				{
					var defaultCharacter = characterLoader.Load(defaultCharacterFile);

					if (defaultCharacter != null)
					{
                        // Copies are named by Guid, matching the file name that Save(Character)
                        // and Delete(Character) use.
                        string characterFile = Path.Combine(persistantCharacterPath, defaultCharacter.Guid + ".lua");
                        // existing characters are not overwritten
                        if (!File.Exists(characterFile))
                            characterLoader.Save(defaultCharacter, characterFile);
					}
				}

				return true;
			}
			catch (Exception e)
			{
				Console.WriteLine(e.ToString());
			}

			return false;
		}

		/// <summary>
		/// Merchant data goes through the inherited LoadItem, and store data goes through the
		/// persistent variant; neither load catches errors.
		/// </summary>
		public Merchant LoadMerchant()
        {
            return LoadItem<Merchant>("merchant", Config.CoreFolderName, MerchantFileName);
        }

        public StoreData LoadStoreData()
        {
            return LoadPersistantItem<StoreData>("storeData", Config.CoreFolderName, StoreDataFileName);
        }

        /// <summary>
        /// Errors are logged to the console and reported as false.
        /// </summary>
        public bool Save(StoreData storeData)
        {
            try
            {
                SavePersistantItem("storeData", storeData, Config.CoreFolderName, StoreDataFileName);
                return true;
			}
			catch (Exception e)
			{
				Console.WriteLine(e.ToString());
			}

			return false;
		}

		#region Character Persistance
		/// <summary>
		/// The file name comes from the Guid, so saving the same character again overwrites its
		/// file.
		/// </summary>
		public bool Save(Character character)
        {
			try
			{
				string characterPath = EnsurePersistantFolderExists(CharacterFolderName);
				string fileName = Path.Combine(characterPath, character.Guid + ".lua");

				var saver = new LuaCharacterLoader(DataLoader, LuaObjectToStringMapping);
				saver.Save(character, fileName);
				return true;
			}
			catch (Exception e)
			{
				Console.WriteLine(e.ToString());
			}

			return false;
		}

        /// <summary>
        /// File.Delete does not throw for a missing file, so this returns true when no file
        /// existed; errors return false without logging.
        /// </summary>
        public bool Delete(Character character)
        {
            try
            {
                string characterPath = EnsurePersistantFolderExists(CharacterFolderName);
                string fileName = Path.Combine(characterPath, character.Guid + ".lua");
                File.Delete(fileName);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }


		/// <summary>
		/// Deletes all character files and add the default characters
		/// </summary>
		/// <param name="addDefaultCharacters">if true will add the default characters after deleting all of them</param>
        public bool ResetAllCharacters(bool addDefaultCharacters)
        {
            // All files are deleted before any defaults are copied, so if copying fails the folder
            // stays empty of characters and the result is false.
            try
            {
                string persistantCharacterPath = EnsurePersistantFolderExists(CharacterFolderName);

                // get all the files
                string[] personaFiles = Directory.GetFiles(persistantCharacterPath, "*.lua");

                // delete them all
                foreach (string personaFile in personaFiles)
                {
                    // Every .lua file in the folder is removed, including the cooldown data file
                    // stored there.
                    File.Delete(personaFile);
                }

                // add the default personas
                return (addDefaultCharacters) ? CopyOverDefaultCharacters() : true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        #endregion
        #endregion

        #region User Profile
        /// <summary>
        /// Returns null when an exception is caught, and otherwise whatever the loader yields.
        /// </summary>
        public NortaTec.Adventures.Data.AdventureModels.UserProfile LoadUserProfile()
        {
			try
			{
				string userProfilePath = EnsurePersistantFolderExists(
					UserProfileFolderName);
				string filePath = Path.Combine(userProfilePath, UserProfileFileName);

				var loader = new LuaUserProfileLoader(DataLoader, LuaObjectToStringMapping);
				return loader.Load(filePath);
			}
			catch (Exception e)
			{
				Console.WriteLine(e.ToString());
			}

			return null;
		}

        /// <summary>
        /// Overwrites the single profile file in the persistent UserProfiles folder.
        /// </summary>
        public bool Save(NortaTec.Adventures.Data.AdventureModels.UserProfile userProfile)
        {
			try
			{
				string userProfilePath = EnsurePersistantFolderExists(
					UserProfileFolderName);
				string fileName = Path.Combine(userProfilePath,
					UserProfileFileName);
				var loader = new LuaUserProfileLoader(DataLoader,
						LuaObjectToStringMapping);
				loader.Save(userProfile, fileName);
				return true;
			}
			catch (Exception e)
			{
				Console.WriteLine(e.ToString());
			}

			return false;
		}


		/// <summary>
		/// The file name is fixed, so the userProfile argument does not choose which file is
		/// removed; a missing file still gives true.
		/// </summary>
		public bool Delete(NortaTec.Adventures.Data.AdventureModels.UserProfile userProfile)
        {
            try
            {
                string userProfilePath = EnsurePersistantFolderExists(
                    UserProfileFolderName);
                string fileName = Path.Combine(userProfilePath,
                    UserProfileFileName);
                File.Delete(fileName);
                return true;
            }
            catch (Exception)
            {

                return false;
            }
        }
        #endregion

        #region Cooldown Manager Timestamps
        /// <summary>
        /// Cooldown data is kept in the Characters folder under its own fixed file name; errors are
        /// logged and give null.
        /// </summary>
        public CooldownManagerStoredData LoadCooldownManagerStoredData()
        {
			try
			{
				string characterPath = EnsurePersistantFolderExists(
					CharacterFolderName);
				string filePath = Path.Combine(characterPath,
					CooldownManagerStoredDataFileName);

				var loader = new LuaCooldownManagerStoredDataLoader(DataLoader, LuaObjectToStringMapping);
				return loader.Load(filePath);
			}
			catch (Exception e)
			{
				Console.WriteLine(e.ToString());
			}

			return null;
		}

        /// <summary>
        /// Overwrites the single cooldown file in the Characters folder.
        /// </summary>
        public bool Save(CooldownManagerStoredData cooldownManagerStoredData)
        {
			try
			{
				string characterPath = EnsurePersistantFolderExists(
					CharacterFolderName);
				string fileName = Path.Combine(characterPath,
					CooldownManagerStoredDataFileName);
				var saver = new LuaCooldownManagerStoredDataLoader(DataLoader,
						LuaObjectToStringMapping);
				saver.Save(cooldownManagerStoredData, fileName);
				return true;
			}
			catch (Exception e)
			{
				Console.WriteLine(e.ToString());
			}

			return false;
		}


		/// <summary>
		/// As with the profile, the argument does not affect which file is deleted.
		/// </summary>
		public bool Delete(CooldownManagerStoredData cooldownManagerStoredData)
        {
            try
            {
                string characterPath = EnsurePersistantFolderExists(
                    CharacterFolderName);
                string fileName = Path.Combine(characterPath,
                    CooldownManagerStoredDataFileName);
                File.Delete(fileName);
                return true;
            }
            catch (Exception)
            {

                return false;
            }
        }
        #endregion

        #region Global Achievements
        /// <summary>
        /// Reads the streaming core folder, creating it if missing; errors propagate.
        /// </summary>
        public IList<Achievement> LoadGlobalAchievements()
        {
            string coreFolder = EnsureStreamingFolderExists(Config.CoreFolderName);
            string filePath = Path.Combine(coreFolder, GlobalAchievementsFileName);

            var loader = new LuaGlobalAchievementsLoader(DataLoader, LuaObjectToStringMapping);
            return loader.Load(filePath);
        }

		/// <summary>
		/// Reads the IP's metadata cache path and uses LoadGlobalAchievement, which yields
		/// GlobalAchievementObject items rather than Achievement items.
		/// </summary>
		public IList<GlobalAchievementObject> LoadPlayerGlobalAchievement(string IpId)
		{
			string metaData = Provider.Get<ICacheManager>().GetIpDataCachePath(IpId, AssetType.MetaData);
			
			string filePath = Path.Combine(metaData, GlobalAchievementsFileName);

			var loader = new LuaGlobalAchievementsLoader(DataLoader, LuaObjectToStringMapping);
			return loader.LoadGlobalAchievement(filePath);
		}

		/// <summary>
		/// Only the core folder goes through EnsurePersistantFolderExists; the IpId subfolder is
		/// joined on afterward.
		/// </summary>
		public IList<Achievement> LoadCreatorGlobalAchievement(string IpId)
		{
			string coreFolder = EnsurePersistantFolderExists(Config.CoreFolderName);
			coreFolder = Path.Combine(coreFolder, IpId);
			string filePath = Path.Combine(coreFolder, GlobalAchievementsFileName);

			var loader = new LuaGlobalAchievementsLoader(DataLoader, LuaObjectToStringMapping);
			return loader.Load(filePath);
		}

		/// <summary>
		/// The filename is passed to the loader exactly as given.
		/// </summary>
		public IList<Achievement> LoadGlobalAchievementsFromFile(string filename)
		{
			var loader = new LuaGlobalAchievementsLoader(DataLoader, LuaObjectToStringMapping);
			return loader.Load(filename);
		}

		/// <summary>
		/// Writes the same path that LoadCreatorGlobalAchievement reads, for example IpId "x" gives
		/// the persistent core folder, then x, then GlobalAchievements.lua.
		/// </summary>
		public bool SaveGlobalAchievements(List<Achievement> globalAchievements, string IpId)
		{
			try
			{
				string coreFolder = EnsurePersistantFolderExists(Config.CoreFolderName);
				coreFolder = Path.Combine(coreFolder, IpId);
				string filePath = Path.Combine(coreFolder, GlobalAchievementsFileName);

				// create our saver
				var saver = new LuaGlobalAchievementsLoader(DataLoader, LuaObjectToStringMapping);
				saver.Save(globalAchievements, filePath);
				return true;
			}
			catch (Exception e)
			{
				Console.WriteLine(e.ToString());
			}

			return false;
		}
		#endregion

	}
}
