/*
 * Static signals for achievements. They carry a request to unlock an achievement by key for a
 * character, notice that one was unlocked, and a request to reload the global achievements.
 */
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using NortaTec.Core.Signals;

namespace NortaTec.Adventures.Signals
{
    public static class AchievementSignals
    {
        public static Signal UpdateGlobalAchievement = new Signal();
        /// <summary>
        /// AchievementSystem answers this only for event achievements stored under the given key.
        /// </summary>
        public static Signal<string, Character> RequestAchievementUnlock = new Signal<string, Character>();
        public static Signal<Achievement,AchievementRecord, IAdventureContext> Unlocked = new Signal<Achievement, AchievementRecord, IAdventureContext>();
    }
}
