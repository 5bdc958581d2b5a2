/*
 * Creation moves through the CreationSteps in order. BeginCreation starts it, and
 * CompleteCurrentStep and GotoPreviousStep move CurrentStep forward or back, each reporting a
 * bool. SaveCharacter returns the finished Character. The other members supply the values, races,
 * types, tables and portraits the steps choose from.
 */
using System.Collections.Generic;
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Systems.CharacterCreator.Interfaces
{
    /// <summary>
    /// Steps a new character through creation.
    /// </summary>
    public interface ICharacterCreationEngine
    {
        int NumberOfRequiredValues { get; }
        float AddsOverValue { get; }
        string[] AddsAttributeKeys { get; }
        IList<int> AvailableValues { get; }
        string[] PrimeAttributeKeys { get; }
        IList<AdventureAttributeDefinition> PrimeAttributes { get; }
        IList<CharacterRace> Races { get; }
        IList<CharacterType> Types { get; }
        RollLookupTable HeightTable { get; }
        RollLookupTable WeightTable { get; }
        IList<string> PossibleHeroPortraits { get; }
        Character Character { get; }
        CreationSteps CurrentStep { get; }
        void BeginCreation();
        bool CompleteCurrentStep();
        bool GotoPreviousStep();
        Character SaveCharacter();
        /// <summary>
        /// Returns a bool rather than throwing, so callers check it before going on.
        /// </summary>
        bool SetAvailableValues(IList<int> availableValues);
        IList<string> GetPortraitsForRace(string race);
    }
}
