/*
 * Runs character creation as a step machine keyed by CreationSteps. The constructor first copies
 * the prime and adds attribute settings from AdventureObject. It then loads attribute definitions,
 * races, types and the Height and Weight tables from the persistence system, and registers one
 * completion handler and one go-back handler per step. Callers must call BeginCreation before any
 * other member, because the handlers read Character. CompleteCurrentStep and GotoPreviousStep
 * dispatch on CurrentStep, and SaveCharacter hands the character to ICharacterManager only when
 * CurrentStep is Confirmation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.DataPersistance;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Systems.CharacterCreator.Interfaces;
using NortaTec.Core.Services;
using NortaTec.Core.Extentions;

namespace NortaTec.Adventures.Systems.CharacterCreator
{
    public class CharacterCreationEngine : ICharacterCreationEngine
    {
        #region Private Fields
        
        /// <summary>
        /// Copies of the prime attribute values as they stood when assignment finished, taken
        /// before race modifiers are applied; GoBackCalculateAdds rebuilds the character's
        /// attributes from this list.
        /// </summary>
        private readonly IList<AdventureAttribute> m_basePrimeAttributes = new List<AdventureAttribute>();

        private readonly IDataPersistanceSystem m_dataPersistanceSystem;
        /// <summary>
        /// CompleteCurrentStep calls these by CurrentStep. A handler that returns false leaves
        /// CurrentStep unchanged, so the caller can retry once the missing input is supplied.
        /// </summary>
        private readonly Dictionary<CreationSteps, Func<bool>> m_stepCompletionHandlers = new Dictionary<CreationSteps, Func<bool>>();
        private readonly Dictionary<CreationSteps, Func<bool>> m_stepGoBackHandlers = new Dictionary<CreationSteps, Func<bool>>();
        private readonly string m_weightTableName;
        private readonly string m_heightTableName;
        private readonly float m_baseInventorySpace;

        #endregion

        #region Properties
        /// <summary>
        /// Equals the number of prime attribute keys; the rolled value list must have exactly this
        /// many entries before the roll step can complete.
        /// </summary>
        public int NumberOfRequiredValues { get; private set; }
        /// <summary>
        /// Threshold for ADDS: each adds attribute contributes only the part of its value above
        /// this number.
        /// </summary>
        public float AddsOverValue { get; private set; }
        public string[] AddsAttributeKeys { get; private set; }
        public IList<int> AvailableValues { get; private set; }
        public string[] PrimeAttributeKeys { get; private set; }
        public IList<AdventureAttributeDefinition> PrimeAttributes { get; private set; }
        public IList<CharacterRace> Races { get; private set; }
        public IList<CharacterType> Types { get; private set; }
        public RollLookupTable HeightTable { get; private set; }
        public RollLookupTable WeightTable { get; private set; }
        public IList<string> PossibleHeroPortraits { get; private set; }
        public Character Character { get; private set; }
        public CreationSteps CurrentStep { get; private set; }
        #endregion

        #region Class Init

        /// <summary>
        /// The order matters: PrimeAttributeKeys and NumberOfRequiredValues must be set before
        /// BuildPrimeAttributes reads them. Character stays null until BeginCreation runs.
        /// </summary>
        public CharacterCreationEngine(IDataPersistanceSystem dataPersistanceSystem)
        {
            m_dataPersistanceSystem = dataPersistanceSystem;
            this.PrimeAttributeKeys = AdventureObject.PrimeAttributeKeys;
            this.NumberOfRequiredValues = this.PrimeAttributeKeys.Length;
            this.AddsAttributeKeys = AdventureObject.AddsAttributeKeys;
            this.AddsOverValue = AdventureObject.AddsOverValue;

            m_weightTableName = "Weight";
            m_heightTableName = "Height";
            // Base inventory size, written as INVBASESIZE both at BeginCreation and when
            // attributes are rebuilt on going back from CalculateAdds.
            m_baseInventorySpace = 30;
            this.BuildPrimeAttributes();
            this.BuildRaces();
            this.BuildTypes();
            this.BuildHeightAndWeightTables();

            this.RegisterCompletionHandlers();
            this.RegisterGoBackHandlers();
        }
        #endregion

        #region Initialization

        private void BuildHeightAndWeightTables()
        {
            this.HeightTable = m_dataPersistanceSystem.LookupTables[m_heightTableName];
            this.WeightTable = m_dataPersistanceSystem.LookupTables[m_weightTableName];
        }

        private void BuildTypes()
        {
            this.Types = m_dataPersistanceSystem.AvailableCharacterTypes.ToList();
        }

        private void BuildRaces()
        {
            this.Races = m_dataPersistanceSystem.AvailableCharacterRaces.ToList();
        }

        private void BuildPrimeAttributes()
        {
            // Keys with no definition are logged to the console and skipped, so this list can be
            // shorter than PrimeAttributeKeys.
            PrimeAttributes = new List<AdventureAttributeDefinition>(this.NumberOfRequiredValues);
            foreach (var key in this.PrimeAttributeKeys)
            {
                AdventureAttributeDefinition attribute;
                if (m_dataPersistanceSystem.AttributeDefinitions.TryGetValue(key, out attribute))
                {
                    PrimeAttributes.Add(attribute);
                }
                else
                {
                    Console.WriteLine("Attribute Not Found: " + key);
                }
            }
        }

        private void RegisterCompletionHandlers()
        {
            // Each step needs an entry here; CompleteCurrentStep uses the Dictionary indexer,
            // which throws KeyNotFoundException for a step with no handler.
            m_stepCompletionHandlers.Add(CreationSteps.RollForPrimeAttributes, CompleteRollForPrimeNumbers);
            m_stepCompletionHandlers.Add(CreationSteps.AssignPrimeAttributes, CompleteAssignPrimeAttributes);
            m_stepCompletionHandlers.Add(CreationSteps.ChooseRace, CompleteChooseRace);
            m_stepCompletionHandlers.Add(CreationSteps.CalculateAdds, CompleteCalculateAdds);
            m_stepCompletionHandlers.Add(CreationSteps.ChooseType, CompleteChooseType);
            m_stepCompletionHandlers.Add(CreationSteps.Confirmation, CompleteConfirmation);
        }

        private void RegisterGoBackHandlers()
        {
            m_stepGoBackHandlers.Add(CreationSteps.RollForPrimeAttributes, GoBackRollForPrimeAttributes);
            m_stepGoBackHandlers.Add(CreationSteps.AssignPrimeAttributes, GoBackAssignPrimeAttributes);
            m_stepGoBackHandlers.Add(CreationSteps.ChooseRace, GoBackChooseRace);
            m_stepGoBackHandlers.Add(CreationSteps.CalculateAdds, GoBackCalculateAdds);
            m_stepGoBackHandlers.Add(CreationSteps.ChooseType, GoBackChooseType);
            m_stepGoBackHandlers.Add(CreationSteps.Confirmation, GoBackConfirmation);
        }

        #endregion

        #region Go Back Methods

        /// <summary>
        /// The first step has no earlier step, so this reports success and leaves CurrentStep
        /// unchanged.
        /// </summary>
        private bool GoBackRollForPrimeAttributes()
        {
            return true;
        }

        private bool GoBackAssignPrimeAttributes()
        {
            this.CurrentStep = CreationSteps.RollForPrimeAttributes;
            return true;
        }

        private bool GoBackChooseRace()
        {
            this.CurrentStep = CreationSteps.AssignPrimeAttributes;
            return true;
        }

        private bool GoBackCalculateAdds()
        {
            // Replacing the whole attribute dictionary discards race modifiers, ADDS and any other
            // values added since assignment. The saved primes are then restored, along with DICE
            // and INVBASESIZE. Without this reset, completing ChooseRace again would apply race
            // modifiers a second time on top of the first.
            this.Character.Attributes = new Dictionary<string, AdventureAttribute>();
            foreach (var basePrimeAttribute in m_basePrimeAttributes)
                this.Character.SetAttribute(basePrimeAttribute.AttributeDefinition, basePrimeAttribute.Value);
            this.Character.SetAttribute("DICE", 1f);
            this.Character.SetAttribute("INVBASESIZE", m_baseInventorySpace);
            this.CurrentStep = CreationSteps.ChooseRace;
            return true;
        }

        private bool GoBackChooseType()
        {
            this.CurrentStep = CreationSteps.CalculateAdds;
            return true;
        }

        /// <summary>
        /// This returns to CalculateAdds rather than ChooseType, because the forward path from
        /// CalculateAdds goes straight to Confirmation.
        /// </summary>
        private bool GoBackConfirmation()
        {
            this.CurrentStep = CreationSteps.CalculateAdds;
            return true;
        }

        #endregion

        #region Complete Methods

        private bool CompleteRollForPrimeNumbers()
        {
            // For example, with six prime keys, a list of five rolled values fails here and the
            // step stays on RollForPrimeAttributes.
            if (this.AvailableValues != null && this.AvailableValues.Count == this.NumberOfRequiredValues)
            {
                this.CurrentStep = CreationSteps.AssignPrimeAttributes;
                return true;
            }
            return false;
        }

        private bool CompleteAssignPrimeAttributes()
        {
            // The previous snapshot is cleared first, so repeating this step does not add
            // duplicate entries. Prime attributes the character lacks are skipped, and each value
            // is copied into a new AdventureAttribute.
            m_basePrimeAttributes.Clear();
            foreach (var attributeDefinition in this.PrimeAttributes)
            {
                var attribute = this.Character.GetAttributeOrNull(attributeDefinition.Key);
                if (attribute != null)
                {
                    m_basePrimeAttributes.Add(new AdventureAttribute()
                        {
                            AttributeDefinition = attribute.AttributeDefinition,
                            Value = attribute.Value
                        });
                }
            }
            this.CurrentStep = CreationSteps.ChooseRace;
            return true;
        }

        private bool CompleteChooseRace()
        {
            // No race has been chosen yet, so the step cannot complete.
            if (this.Character.Race == null)
            {
                return false;
            }

            // Apply Race Modifiers
            foreach (var modifier in this.Character.Race.Modifiers)
            {
                // GetAttributeOrAdd lets a modifier target an attribute that the character does
                // not have yet.
                var attribute = this.Character.GetAttributeOrAdd(modifier.Key);
                attribute.Value = attribute.ApplyModifiers(modifier.Value);
            }

            //Calculate Adds
            float adds = 0;
            // Example: if AddsOverValue is 12 and the adds attributes are 15, 9 and 14, ADDS is 3
            // + 0 + 2 = 5. Each adds key is read by direct lookup, so it is expected to be present
            // on the character.
            foreach (var addsAttributeKey in AddsAttributeKeys)
            {
                var attribute = this.Character.Attributes[addsAttributeKey];
                if (attribute.Value > AddsOverValue)
                {
                    adds += attribute.Value - AddsOverValue;
                }
            }
            this.Character.SetAttribute(m_dataPersistanceSystem.AttributeDefinitions["ADDS"], adds);

            this.CurrentStep = CreationSteps.CalculateAdds;
            return true;
        }

        private bool CompleteCalculateAdds()
        {
            // Selects the first type, or null if there are none, and reuses CompleteChooseType,
            // which moves straight to Confirmation.
            this.Character.Type = this.Types.FirstOrDefault();
            return this.CompleteChooseType();
        }

        private bool CompleteChooseType()
        {
            //Determine Portrait Options
            var characterOptions = m_dataPersistanceSystem.AvailableHeroPortraitDefinitions
                .Where(t => t.TypeName.Equals(this.Character.Type.Name) && t.RaceName.Equals(this.Character.Race.Name));
            this.PossibleHeroPortraits = characterOptions?.SelectMany(t => t.ImagePaths).ToList().Shuffle() ?? new List<string>();
            // The first listed portrait becomes the default, or null when no portrait matches.
            this.Character.ImagePath = this.PossibleHeroPortraits.FirstOrDefault();
            DetermineCharacterLevel();

            this.CurrentStep = CreationSteps.Confirmation;
            return true;
        }

        /// <summary>
        /// CurrentStep stays at Confirmation, which is the condition SaveCharacter checks before
        /// persisting.
        /// </summary>
        private bool CompleteConfirmation()
        {
            this.Character.Initialize();
            return true;
        }

        #endregion

        #region Character Generation

        private void DetermineCharacterLevel()
        {
            // The level is the floor of the highest prime value divided by 10; for example, a
            // highest value of 27 gives level 2. Each prime key must exist on the character,
            // because .Value is read from the lookup directly.
            float highestAttribute = 0;
            foreach (var attributeKey in this.PrimeAttributeKeys)
            {
                highestAttribute = Math.Max(highestAttribute, this.Character.GetAttributeOrNull(attributeKey).Value);
            }
            var characterLevel = (int)Math.Floor(highestAttribute / 10);
            var lvlAttributeDefinition = this.m_dataPersistanceSystem.AttributeDefinitions["LVL"];
            this.Character.SetAttribute(lvlAttributeDefinition, characterLevel);
        }

        #endregion

        #region Interface

        public void BeginCreation()
        {
            // Starts a fresh character each time, with a UTC creation date. It is initialized
            // before DICE and INVBASESIZE are set.
            this.Character = new Character
            {
                CreationDate = DateTime.UtcNow
            };
            this.Character.Initialize();
            this.Character.SetAttribute("DICE", 1f);
            this.Character.SetAttribute("INVBASESIZE", m_baseInventorySpace);
            this.CurrentStep = CreationSteps.RollForPrimeAttributes;
        }

        public bool CompleteCurrentStep()
        {
            return m_stepCompletionHandlers[this.CurrentStep]();
        }

        public bool GotoPreviousStep()
        {
            return m_stepGoBackHandlers[this.CurrentStep]();
        }

        /// <summary>
        /// Before Confirmation, the character is returned without being persisted.
        /// </summary>
        public Character SaveCharacter()
        {
            if (CurrentStep == CreationSteps.Confirmation)
            {
                var characterManager = Provider.Get<ICharacterManager>();
                characterManager.CreateCharacter(this.Character);
            }
            return this.Character;
        }

        /// <summary>
        /// Stores the list as given, without checking it; CompleteRollForPrimeNumbers checks its
        /// count when the step is completed.
        /// </summary>
        public bool SetAvailableValues(IList<int> availableValues)
        {
            this.AvailableValues = availableValues;
            return true;
        }

        /// <summary>
        /// Filters by race only and ignores the current character. It does not change
        /// PossibleHeroPortraits.
        /// </summary>
        public IList<string> GetPortraitsForRace(string race)
        {
            var characterOptions = m_dataPersistanceSystem.AvailableHeroPortraitDefinitions
                .Where(t => t.RaceName.Equals(race));
            return characterOptions?.SelectMany(t => t.ImagePaths).ToList().Shuffle() ?? new List<string>();
        }

        #endregion
    }
}
