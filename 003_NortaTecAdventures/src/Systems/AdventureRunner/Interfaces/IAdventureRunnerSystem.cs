/*
 * Exposes one current adventure context. Initialize returns the system itself, so setup can be
 * chained.
 */
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Systems.AdventureRunner.Interfaces
{
    /// <summary>
    /// Starts, continues and holds the one running adventure.
    /// </summary>
    public interface IAdventureRunnerSystem
    {
        IAdventureContext CurrentAdventure { get; }
        IAdventureRunnerSystem Initialize();
        void StartNewAdventure(string adventureId, Character character);
        /// <summary>
        /// Takes an already loaded Adventure, where the other overload takes only its id.
        /// </summary>
        void StartNewAdventure(Adventure adventure, Character character);
        void ContinueLastAdventure(Adventure adventure, Character character);
    }
}
