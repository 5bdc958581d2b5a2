/*
 * Tracks which achievements the current user has unlocked and unlocks new ones in response to game
 * signals. Initialize must run before any handler or query: it gets the persistence and user
 * systems from Provider, indexes unlocked keys from the profile, loads global achievements and
 * subscribes the handlers. Adventure start and completion swap the current adventure's
 * AchievementGroup, which each handler checks before the global group. Attribute, item and
 * explicit requests all end in UnlockAchievement. It adds a record to the profile, saves it and
 * dispatches AchievementSignals.Unlocked. When an IpId is set, unlocks are tracked per character
 * by appending the character's Guid to the key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureSignals;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Signals;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using NortaTec.Adventures.Systems.User.Interfaces;
using NortaTec.Core.Services;

namespace NortaTec.Adventures.Systems.Achievements
{
    public class AchievementSystem : IAchievementSystem
    {
        #region Properties

        /// <summary>
        /// Null means unlocks are tracked per key only. Any non-null value switches tracking to key
        /// plus character Guid and takes adventure achievements from the per-player global objects.
        /// </summary>
        private string currentIp { get; set; }

      #endregion  

        #region Fields

        private UserProfile m_userProfile;
        private AchievementGroup m_globalAchievements;
        /// <summary>
        /// Null until UpdateGlobalAchievement runs, which happens in Initialize with an IpId or
        /// lazily from GetAllAchievementByCharacter or AdventureStartedHandler.
        /// </summary>
        private List<GlobalAchievementObject> m_globalAchievementObjects;
        private AchievementGroup m_currentAdventureAchievements;

        /// <summary>
        /// Maps GroupId to a set of unlocked keys, mirroring m_userProfile.Achievements so
        /// duplicate checks avoid scanning the list. For example, with currentIp set, key "k"
        /// unlocked by a character with Guid g is stored as "k" followed by g's default string
        /// form.
        /// </summary>
        private Dictionary<string, HashSet<string>> m_userUnlockedAchievements;

        private IAdventureContext m_currentAdventureContext;

        private IDataPersistanceSystem m_dataPersistanceSystem;        
        

        #endregion

        #region IAchievementSystem Implementation

        public IAchievementSystem Initialize(string IpId)
        {
            m_dataPersistanceSystem = Provider.Get<IDataPersistanceSystem>();
            m_userProfile = Provider.Get<IUserSystem>().CurrentUserProfile;
            currentIp = IpId;
            // This must come after m_userProfile and currentIp are set, because the stored key
            // format depends on whether currentIp is null.
            BuildUserUnlockedAchievements();
            if (string.IsNullOrEmpty(currentIp))
            {
                // An empty IpId also takes this branch, but the null checks elsewhere treat an
                // empty string as set, so keys still get the Guid suffix.
                m_globalAchievements = new AchievementGroup("Global", "", m_dataPersistanceSystem.LoadGlobalAchievements());
            }
            else
            {
                UpdateGlobalAchievement();                
            }
          
            // The group starts empty so that handlers can query it before any adventure starts.
            m_currentAdventureAchievements = new AchievementGroup("", "", new List<Achievement>());

            UserSignals.ProfileReset.AddListener(UserProfileResetHandler);
            UserSignals.AttributeUpdated.AddListener(UserProfileAttributeUpdatedHandler);
            AchievementSignals.RequestAchievementUnlock.AddListener(RequestAchievementUnlockHandler);
            AchievementSignals.UpdateGlobalAchievement.AddListener(UpdateGlobalAchievement);
            AdventureSignals.AdventureStarted.AddListener(AdventureStartedHandler);
            AdventureSignals.AdventureComplete.AddListener(AdventureCompletedHandler);
            CharacterSignals.AttributeUpdated.AddListener(CharacterAttributeUpdatedHandler);
            CharacterSignals.ItemsAquired.AddListener(CharacterItemsAquiredHandler);

            return this;
        }

        void UpdateGlobalAchievement()
        {
            // This reloads the per-player objects for currentIp and flattens their achievements.
            // Distinct drops duplicates under Achievement's equality, so the group's
            // Dictionary.Add does not throw on an achievement listed under two adventures.
            m_globalAchievementObjects = m_dataPersistanceSystem.LoadPlayerGlobalAchievement(currentIp).ToList();
            List<Achievement> achievements = m_globalAchievementObjects.SelectMany(ga => ga.Achievements)
                .ToList();
            m_globalAchievements = new AchievementGroup("Global", "",
                 achievements.Distinct().ToList());
        }

      

        /// <summary>
        /// Builds one record per global achievement object for the character. Achievements the
        /// character has unlocked come back as their saved records, and the rest as new unsaved
        /// records with no AchievedOn. A null character matches records saved under Guid.Empty.
        /// </summary>
        public List<GlobalAchievementRecord> GetAllAchievementByCharacter(Character character)
        {
            if(m_globalAchievementObjects == null || m_globalAchievementObjects.Count==0)
            {
                UpdateGlobalAchievement();
            }
            List<AchievementRecord> userAchievements = m_userProfile.Achievements;           

            return m_globalAchievementObjects.Select(a =>
            {
                GlobalAchievementRecord gar = new GlobalAchievementRecord();
                gar.adventureId = a.adventureId;
                gar.adventureName = a.adventureName;
                gar.adventureImagePath = a.adventureImagePath;
                List<AchievementRecord> allAdventureUserAchievement = userAchievements.Where(ua => ua.AchievedByGuid == GetCharacterGuid(character)).Select(ua =>
                    {
                        Achievement cAchievement = a.Achievements.Where(ga => ga.Key == ua.Key).FirstOrDefault();
                        // This rewrites the Description of the saved profile records in place with
                        // the achievement's UnlockedDescription. The profile is not saved here.
                        ua.Description = cAchievement != null ? cAchievement.UnlockedDescription : ua.Description;
                        return ua;
                    }).ToList();
                gar.Achievements = a.Achievements.Select(achievement =>
                    {
                        AchievementRecord cAchievement =
                            allAdventureUserAchievement.Where(ar => ar.Key == achievement.Key).FirstOrDefault();
                        if (cAchievement != null)
                        {
                            return cAchievement;
                        }
                        else
                        {
                            var newAchievement = new AchievementRecord
                            {
                                GroupId = achievement.GroupId,
                                GroupName = string.Empty,
                                Key = achievement.Key,
                                Name = achievement.Name,
                                Description = achievement.Description,
                                ImagePath = achievement.Image,
                                AchievedByGuid = GetCharacterGuid(character),
                                AchievedByName = character != null ? character.Name : string.Empty,
                                AchievedByRace = character != null ? character.Race.Name : string.Empty,
                                AchievedByType = character != null ? character.Type.Name : string.Empty,
                                AchievedByImagePath = character != null ? character.ImagePath : string.Empty,                                
                            };
                            return newAchievement;
                        }                        
                    }).Distinct().ToList();
                return gar;
            }).ToList();
        }

        /// <summary>
        /// Reads m_globalAchievementObjects without loading it first, so it relies on an earlier
        /// load by Initialize with an IpId, AdventureStartedHandler or
        /// GetAllAchievementByCharacter.
        /// </summary>
        public List<Achievement> GetAllAchievementByAdventure(string adventureId)
        {
            return m_globalAchievementObjects.Where(a => a.adventureId == adventureId).SelectMany(a => a.Achievements).Distinct().ToList();
        }

        public List<AchievementRecord> UserUnlockedAchievements()
        {
            return m_userProfile.Achievements;
        }

        #endregion

        #region Event Handlers

        void UserProfileResetHandler()
        {
            // A reset replaces the profile object, so the unlocked-key index is rebuilt from the
            // new profile.
            m_userProfile = Provider.Get<IUserSystem>().CurrentUserProfile;
            BuildUserUnlockedAchievements();
        }

        void RequestAchievementUnlockHandler(string key, Character character)
        {
            // Only event achievements are considered, and the current adventure's group shadows a
            // global achievement with the same key.
            Achievement achievement = m_currentAdventureAchievements.GetEventAchievement(key) ?? 
                                           m_globalAchievements.GetEventAchievement(key);
            if (achievement != null)
            {
                UnlockAchievement(achievement, character);
            }
        }

        void BuildUserUnlockedAchievements()
        {
            m_userUnlockedAchievements = new Dictionary<string, HashSet<string>>();
            // Records with equal GroupId share one set. With currentIp set, a record saved without
            // a character gets Guid.Empty appended, which matches GetCharacterGuid(null).
            foreach (var group in m_userProfile.Achievements.GroupBy(t => t.GroupId))
            {
                if(currentIp== null)
                    m_userUnlockedAchievements.Add(group.Key, new HashSet<string>(group.Select(t => t.Key)));
                else
                {
                    m_userUnlockedAchievements.Add(group.Key, new HashSet<string>(group.Select(t => t.Key+t.AchievedByGuid)));
                }
            }
        }

        private void AdventureStartedHandler(IAdventureContext adventureContext)
        {
            if(m_globalAchievementObjects==null || m_globalAchievementObjects.Count==0)
            {
                UpdateGlobalAchievement();
            }
            m_currentAdventureContext = adventureContext;
            // The _clone and _preview text is stripped so cloned or preview runs use the base
            // adventure's achievements; for example, Id "a1_preview" matches adventureId "a1".
            // Without an IpId, the adventure's own list is used.
            List<Achievement> achievements= currentIp != null ?
                m_globalAchievementObjects.Where(ga => ga.adventureId == adventureContext.Adventure.Id.Replace("_clone","").Replace("_preview","")).SelectMany(ga => ga.Achievements).ToList()
                : m_currentAdventureContext.Adventure.Achievements;
            // Building the group restamps the shared achievement objects held in
            // m_globalAchievementObjects with this adventure's Id as GroupId. Records unlocked
            // from then on carry that GroupId.
            m_currentAdventureAchievements = new AchievementGroup(adventureContext.Adventure.Id, adventureContext.Adventure.Name,
                achievements.ToList());
        }

        void AdventureCompletedHandler(IAdventureContext adventureContext)
        {
            // With no context, later unlocks get an empty AdventureImagePath and dispatch a null
            // context.
            m_currentAdventureContext = null;
            m_currentAdventureAchievements = new AchievementGroup("", "", new List<Achievement>());
        }

        void UserProfileAttributeUpdatedHandler(UserProfile userProfile, AdventureAttribute attribute, float amount)
        {
            AttributeAchievement achievement = 
                m_currentAdventureAchievements.GetAttributeAchievement(attribute.Key) ??
                                           m_globalAchievements.GetAttributeAchievement(attribute.Key);
            // User-target achievements fire only for profile attributes. The profile is saved
            // either way, as an achievement unlocked before saves nothing, so the change persists.
            if (achievement != null && achievement.Target.Equals("User", StringComparison.InvariantCultureIgnoreCase) && attribute.Value >= achievement.Amount)
            {
                // Outside an adventure the unlock is recorded with no character, so its Guid is
                // Guid.Empty.
                Character character = m_currentAdventureContext != null ? m_currentAdventureContext.Character : null;
                UnlockAchievement(achievement, character);
            }
            m_dataPersistanceSystem.Save(m_userProfile);
        }

        void CharacterAttributeUpdatedHandler(Character character, AdventureAttribute attribute, float amount, bool isPermanent)
        {
            AttributeAchievement achievement = 
                m_currentAdventureAchievements.GetAttributeAchievement(attribute.Key) ??
                                           m_globalAchievements.GetAttributeAchievement(attribute.Key);
            // The threshold compares attribute.Value and not the amount passed in. For example, an
            // Amount of 10 unlocks once Value reaches 10 or more.
            if (achievement != null && achievement.Target.Equals("Player", StringComparison.InvariantCultureIgnoreCase) && attribute.Value >= achievement.Amount)
            {
                UnlockAchievement(achievement, character);
            }
        }

        void CharacterItemsAquiredHandler(Character character, ICollection<AdventureObject> items)
        {
            // Each item is checked on its own, so one acquisition can unlock several achievements,
            // one per matching item.
            foreach (var item in items)
            {
                ItemAchievement achievement = 
                    m_currentAdventureAchievements.GetItemAchievement(item) ?? m_globalAchievements.GetItemAchievement(item);
                if (achievement != null)
                {
                    UnlockAchievement(achievement, character);
                }
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Repeat calls for an already indexed key, or key plus character Guid when currentIp is
        /// set, return early without saving or dispatching. The group's key set is created on first
        /// use.
        /// </summary>
        public void UnlockAchievement(Achievement achievement, Character character)
        {           
            HashSet<string> keys;
            if (m_userUnlockedAchievements.TryGetValue(achievement.GroupId, out keys))
            {
                if (currentIp == null)
                {
                    if (keys.Contains(achievement.Key))
                        return;
                }
                else
                {
                    // With currentIp set, a null character checks the key with the Guid.Empty
                    // suffix.
                    if (keys.Contains(achievement.Key + GetCharacterGuid(character)))
                        return;
                }

            }
            else
            {
                keys = new HashSet<string>();
                m_userUnlockedAchievements.Add(achievement.GroupId, keys);
            }
            // With currentIp set and a null character, UserHasUnlockedAchievement returns false,
            // so here only the earlier check prevents duplicates.
            if (!UserHasUnlockedAchievement(achievement, character))
            {
                // Falls back to the current adventure group's name when the achievement has no
                // GroupName of its own.
                var groupName = string.IsNullOrEmpty(achievement.GroupName) && m_currentAdventureAchievements != null ? m_currentAdventureAchievements.GroupName : achievement.GroupName;

                AchievementRecord achievementRecord = new AchievementRecord
                {
                    GroupId = achievement.GroupId,
                    GroupName = groupName,
                    Key = achievement.Key,
                    Name = achievement.Name,
                    Description = achievement.UnlockedDescription,
                    ImagePath = achievement.Image,
                    AchievedByGuid = GetCharacterGuid(character),
                    AchievedByName = character != null ? character.Name : string.Empty,
                    AchievedByRace = character != null ? character.Race.Name : string.Empty,
                    AchievedByType = character != null ? character.Type.Name : string.Empty,
                    AchievedByImagePath = character != null ? character.ImagePath : string.Empty,
                    AdventureImagePath = m_currentAdventureContext != null && m_currentAdventureContext.Adventure != null ? m_currentAdventureContext.Adventure.CoverImage : string.Empty,                
                    AchievedOn = DateTime.Now                
                };

                // The record is added and saved before the key is indexed. If Save throws, the
                // record stays in the profile list but the key is not indexed and no signal is
                // sent.
                m_userProfile.Achievements.Add(achievementRecord);
                m_dataPersistanceSystem.Save(m_userProfile);
                if(currentIp== null)
                    keys.Add(achievement.Key);
                else
                {
                    keys.Add(achievement.Key + GetCharacterGuid(character));
                }
                // Listeners receive the current adventure context, which is null outside an
                // adventure.
                AchievementSignals.Unlocked.Dispatch(achievement, achievementRecord, m_currentAdventureContext);
            }
        }

        Guid GetCharacterGuid(Character character)
        {
            if (character != null)
            {
                // A character with a BaseCharacter is tracked under the base's Guid, so the two
                // share one unlock identity.
                return character.BaseCharacter != null ? character.BaseCharacter.Guid : character.Guid;
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Answers from the key index alone. It returns false for an unknown group, and also when
        /// currentIp is set and no character is given.
        /// </summary>
        public bool UserHasUnlockedAchievement(Achievement achievement, Character character = null)
        {
            HashSet<string> keys;
            if (m_userUnlockedAchievements.TryGetValue(achievement.GroupId, out keys))
            {
                if (currentIp == null)
                {
                    return keys.Contains(achievement.Key);
                }
                else if (character != null)
                {
                    return keys.Contains(achievement.Key + GetCharacterGuid(character));
                }
                
            }
          
            return false;
        }

        #endregion
    }
}
