/*
 * Exposes the current adventure, and Initialize returns an IAdventureEngine.
 */
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Systems
{
    public interface IAdventureEngine
    {
        Adventure CurrentAdventure { get; }
        IAdventureEngine Initialize();
    }
}
