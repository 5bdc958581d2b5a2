using System;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;

namespace NortaTec.Adventures.Systems.ItemGeneration
{
    /// <summary>
    /// Runs an item generator's event group and reports the generated items.
    /// </summary>
    public interface IItemGenerator
    {
        event EventHandler CurrentEventChanged;
        event EventHandler<ItemGenerationCompleteEventArgs> GenerationComplete;
        void Initialize(ItemGeneratorDefinition itemGeneratorDefinition, string generatorEventGroup, IAdventureContext adventureContext);
    }
}
