/*
 * Keeps the in-memory list of characters, loaded through the IDataPersistanceSystem from Provider,
 * and routes create, save and delete through that system. Initialize must run first, since it
 * fetches the persistence system and task manager and does the first load. Saves are queued
 * through the task manager under each character's InstanceId, while deletes run at once. List
 * changes are announced through CharacterSignals.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureSignals;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Core.Extentions;
using NortaTec.Core.Services;
using NortaTec.Core.Threading;
using NortaTec.Core.Threading.Interfaces;

namespace NortaTec.Adventures.Data.DataPersistance
{
    public class CharacterManager : ICharacterManager
    {
        private List<Character> m_characters = new List<Character>();
        private IDataPersistanceSystem m_dataPersistanceSystem;
        private ITaskManager m_taskManager;

        /// <summary>
        /// Wraps the current list. After ReloadAllCharacters replaces the list, a sequence obtained
        /// earlier still reads the old one.
        /// </summary>
        public IEnumerable<Character> Characters
        {
            get { return m_characters.AsEnumerable(); }
        }

        public ICharacterManager Initialize()
        {
            m_dataPersistanceSystem = Provider.Get<IDataPersistanceSystem>();
            m_taskManager = Provider.Get<ITaskManager>();
            ReloadAllCharacters();
            return this;
        }

        /// <summary>
        /// Replaces the whole list rather than merging, then signals once.
        /// </summary>
        public void ReloadAllCharacters()
        {
            m_characters = m_dataPersistanceSystem.LoadAllCharacters();
            CharacterSignals.AllCharactersLoaded.Dispatch();
        }

        /// <summary>
        /// Overwrites any Guid the caller set. The character is in the list and announced before
        /// its save runs, and the save result goes to no callback.
        /// </summary>
        public Character CreateCharacter(Character character)
        {
            character.Guid = Guid.NewGuid();
            character.LastModifiedDate = DateTime.UtcNow;
            m_characters.Add(character);
            CharacterSignals.CharacterCreated.Dispatch(character);
            SaveCharacter(character, null);
            return character;
        }

        public void SaveCharacter(Character character, Action<ActionAttemptResult<Character>> callback)
        {
            // The save runs after a delay of 500 under the InstanceId key, and the callback
            // receives the result of that later save.
            m_taskManager.QueueDelay(() =>
            {
                bool success = m_dataPersistanceSystem.Save(character);
                callback.TryExecute(new ActionAttemptResult<Character> { Success = success, Data = character});
            }, (int)character.InstanceId, 500);
        }

        public void DeleteCharacter(Character character, Action<ActionAttemptResult<Character>> callback)
        {
            // Deletion runs on the calling thread, and the character stays in the list when the
            // delete fails. A save still waiting in the queue is replaced by nothing first, so it
            // cannot write the character back after the delete.
            m_taskManager.QueueDelay(() => { }, (int)character.InstanceId, 0);
            var success = m_dataPersistanceSystem.Delete(character);
            if (success)
            {
                m_characters.Remove(character);
                CharacterSignals.CharacterDeleted.Dispatch(character);
            }
            
            callback.TryExecute(new ActionAttemptResult<Character> { Success = success, Data = character });
        }
    }
}
