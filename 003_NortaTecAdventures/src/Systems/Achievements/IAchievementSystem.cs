/*
 * Contract for querying and unlocking achievements per character, per adventure and for the
 * current user. Initialize returns an IAchievementSystem, so setup can be chained.
 */
using NortaTec.Adventures.Data.AdventureModels;
using System.Collections.Generic;
namespace NortaTec.Adventures.Systems.Achievements
{
    public interface IAchievementSystem
    {
        IAchievementSystem Initialize(string IpId);

        List<GlobalAchievementRecord> GetAllAchievementByCharacter(Character character);
        List<AchievementRecord> UserUnlockedAchievements();
        List<Achievement> GetAllAchievementByAdventure(string adventureId);
        void UnlockAchievement(Achievement achievement, Character character);
        /// <summary>
        /// Character defaults to null, so callers may ask without naming one.
        /// </summary>
        bool UserHasUnlockedAchievement(Achievement achievement, Character character = null);
    }
}
