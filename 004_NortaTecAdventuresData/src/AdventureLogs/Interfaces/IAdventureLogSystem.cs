/*
 * The inProgress flag picks between in-progress and completed logs, and an adventure id with a
 * character id picks one log.
 */
using System.Collections.Generic;
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Data.AdventureLogs.Interfaces
{
    /// <summary>
    /// Creates, writes, reads, completes and deletes adventure logs. In-progress and completed
    /// logs are kept apart.
    /// </summary>
    public interface IAdventureLogSystem
    {
        void Initialize();
        IList<AdventureLogFileInfo> GetAdventureLogListing();
        bool AdventureLogExists(string adventureId, string characterId, bool inProgress);
        /// <summary>
        /// forceReplace lets a new log take the place of one that already exists for the same
        /// adventure and character.
        /// </summary>
        IAdventureLog CreateNewAdventureLog(string adventureId, Character character, bool forceReplace);
        void WriteToAdventureLog<T>(IAdventureLog log, T entry);
        IAdventureLog GetAdventureLog(Adventure adventure, Character character, bool inProgress);
        /// <summary>
        /// Same lookup as the overload above, by ids instead of objects.
        /// </summary>
        IAdventureLog GetAdventureLog(string adventureId, string characterId, bool inProgress);
        void DeleteAdventureLog(string adventureId, string characterId, bool inProgress);
        string CompleteAdventureLog(AdventureLog log);
    }
}
