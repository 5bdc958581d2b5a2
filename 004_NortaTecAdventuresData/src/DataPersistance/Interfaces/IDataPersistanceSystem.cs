/*
 * Declares the contract for the game's data store. It exposes read-only collections of core
 * definitions, such as attributes, races, genders, portraits and roll lookup tables. It also has
 * loaders for adventures and scripts, and load, save and delete members for characters, store
 * data, the user profile, cooldown data and achievements. It extends IBaseDataPersistanceSystem
 * and sets no order among its members.
 */
using System.Collections.Generic;
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Data.DataPersistance.Interfaces
{
    public interface IDataPersistanceSystem : IBaseDataPersistanceSystem
    {
        IpConfiguration CurrentIpConfiguration { get; }

        IDictionary<string, AdventureAttributeDefinition> AttributeDefinitions { get; }

        IList<CharacterRace> AvailableCharacterRaces { get; }

        IList<CharacterType> AvailableCharacterTypes { get; }

        IList<Gender> AvailableGenders { get; }

        IList<HeroPortraitDefinition> AvailableHeroPortraitDefinitions { get; }

        /// <summary>
        /// Lookup tables are reached by string key through a dictionary, while the races, types,
        /// genders and portraits above are plain lists.
        /// </summary>
        IDictionary<string, RollLookupTable> LookupTables { get; }

        IpConfiguration LoadIpConfiguration(string fullpath);
        void LoadCoreData(string basePath);

        IList<Adventure> LoadAllAdventures();
        IList<Adventure> LoadPreviewAdventures();
        Adventure LoadAdventure(string path);
        IList<BardScript> LoadBardScriptsInPath(string path);

        void VerifyIpDefaultCharacters(string cachePath);

        List<Character> LoadAllCharacters();
        bool CopyOverDefaultCharacters();
        /// <summary>
        /// Save is overloaded by argument type, so the static type of the passed object picks which
        /// kind of data is stored.
        /// </summary>
        bool Save(Character character);
        bool Delete(Character character);
        bool ResetAllCharacters(bool addDefaultCharacters);

        Merchant LoadMerchant();
        StoreData LoadStoreData();
        bool Save(StoreData storeData);

        UserProfile LoadUserProfile();
        bool Save(UserProfile userProfile);
        bool Delete(UserProfile userProfile);

        bool Save(CooldownManagerStoredData cooldownManagerStoredData);
        bool Delete(CooldownManagerStoredData cooldownManagerStoredData);
        CooldownManagerStoredData LoadCooldownManagerStoredData();

        IList<Achievement> LoadGlobalAchievements();
        IList<GlobalAchievementObject> LoadPlayerGlobalAchievement(string filePath);
        IList<Achievement> LoadCreatorGlobalAchievement(string IpId);
        bool SaveGlobalAchievements(List<Achievement> globalAchievements, string IpId);
    }
}
