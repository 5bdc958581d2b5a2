/*
 * Contract for the character store: Initialize returns the manager itself, so setup can be
 * chained, and CreateCharacter hands back a Character rather than void.
 */
using System;
using System.Collections.Generic;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Core.Threading;

namespace NortaTec.Adventures.Data.DataPersistance
{
    /// <summary>
    /// Keeps the player's characters and saves or deletes them.
    /// </summary>
    public interface ICharacterManager
    {
        IEnumerable<Character> Characters { get; }
        ICharacterManager Initialize();
        void ReloadAllCharacters();
        Character CreateCharacter(Character character);
        /// <summary>
        /// Save and delete report their outcome only through the optional callback.
        /// </summary>
        void SaveCharacter(Character character, Action<ActionAttemptResult<Character>> callback = null);
        void DeleteCharacter(Character character, Action<ActionAttemptResult<Character>> callback = null);
    }
}
