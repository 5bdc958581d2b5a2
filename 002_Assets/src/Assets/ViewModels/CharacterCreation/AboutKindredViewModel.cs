/*
 * Describes one race during character creation. It shows a title and description, the race's
 * attribute modifiers split into advantages and disadvantages, and the prime attributes the race
 * leaves neutral. The constructor computes everything once through BuildModifierLists. GoBack
 * defers to the navigation parent, and GoForward passes the race to the supplied callback.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.ViewModels.Interfaces;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Systems.CharacterCreator.Interfaces;

namespace Assets.ViewModels.CharacterCreation
{
    public class AboutKindredViewModel : NavigatableViewModel
    {
        private  Character                          m_character;
        private  CharacterRace                      m_race;

        private NortaTec.Adventures.Systems.CharacterCreator.Interfaces.ICharacterCreationEngine m_creationEngine;
        /// <summary>
        /// GoForward invokes this with the race being described; the caller decides what choosing
        /// it does.
        /// </summary>
        private System.Action<CharacterRace> m_chooseRaceAction;

        public string            Title       { get; private set; }
        public string            Description { get; private set; }
        public List<ModifiedAttributeViewModel> Advantages { get; private set; }
        public List<ModifiedAttributeViewModel> Disadvantages{ get; private set; }
        public string            NeutralStats { get; private set; }

        public AboutKindredViewModel(CharacterRace race, 
            Character character, 
            ICharacterCreationEngine creationEngine,
            System.Action<CharacterRace> chooseRaceAction, INavigationContainer navigation): base(navigation)
        {
            m_race          = race;
            m_character     = character;
            m_creationEngine= creationEngine;
            m_chooseRaceAction=chooseRaceAction;

            Title           = string.Format("About {0}", m_race.PluralName);
            Description     = m_race.FullDescription;

            BuildModifierLists();
        }

        private void BuildModifierLists()
        {
            List<ModifiedAttributeViewModel> advantages    = new List<ModifiedAttributeViewModel>();
            List<ModifiedAttributeViewModel> disadvantages = new List<ModifiedAttributeViewModel>();

            //Keep tacked of attributes counted for display
            List<AdventureAttributeDefinition> workingList       = m_creationEngine.PrimeAttributes.ToList();
            // Each entry pairs an attribute key with every modifier applied to that attribute.
            foreach (var modifiers in m_race.Modifiers)
            {
                //Get a reference inline
                AdventureAttributeDefinition definition = workingList.FirstOrDefault(t => t.Key == modifiers.Key);
                // Direct amounts are summed into additive, so Direct +2 and Additive +1 give 3.
                // Multiplicative amounts are also summed, not multiplied, so 1.5 and 0.5 give 2.
                float additive = 0f;
                float multiplicative = 0f;

                foreach (var modifier in modifiers.Value)
                {
                    switch (modifier.Mode)
                    {
                        case NortaTec.Adventures.Data.AdventureEnums.ModifierMode.Additive:
                            additive += modifier.Amount;
                            break;
                        case NortaTec.Adventures.Data.AdventureEnums.ModifierMode.Multiplicative:
                            multiplicative += modifier.Amount;
                            break;
                        case NortaTec.Adventures.Data.AdventureEnums.ModifierMode.Direct:
                            additive += modifier.Amount;
                            break;
                        default:
                            break;
                    }
                }

                // This check comes first, so a positive additive total makes an advantage with a
                // title only, even when a multiplier is present too.
                if (additive > 0)
                {
                    // A key that is not a prime attribute is missing from workingList, so the
                    // global definition table is tried next. If that also fails, the raw key
                    // becomes the title.
                    if(definition == null)
                    {
                        AdventureObject.AttributeDefinitions.TryGetValue(modifiers.Key, out definition);
                    }
                    advantages.Add(new ModifiedAttributeViewModel {Title = definition != null ? definition.Description : modifiers.Key});
                    // Removing an attribute drops it from the neutral list. When the definition is
                    // null or not in the list, nothing is removed.
                    workingList.Remove(definition);
                }
                else if (multiplicative > 1)
                {
                    // Example: a value of 10 with multiplier 1.5 shows Current 10 and Result 15.
                    // The cast truncates, so 2.5 × 1.5 = 3.75 gives 3.
                    float workingValue = m_character.GetAttributeValueOrZero(modifiers.Key);
                    advantages.Add(new ModifiedAttributeViewModel
                    {
                        Title = string.Format("{0} x {1}", modifiers.Key, multiplicative) ,
                        Current = workingValue.ToString(),
                        Result = ((int)(workingValue * multiplicative)).ToString()
                    });
                    // Here definition comes only from the workingList lookup, so a key that is not
                    // a prime attribute removes nothing.
                    workingList.Remove(definition);
                }
                else if (multiplicative != 0 && multiplicative < 1)
                {
                    //Neutral or Disadvantage?
                    float workingValue = m_character.GetAttributeValueOrZero(modifiers.Key);
                    disadvantages.Add(new ModifiedAttributeViewModel
                    {
                        Title   = string.Format("{0} x {1}", modifiers.Key, multiplicative),
                        Current = workingValue.ToString(),
                        Result  = ((int)(workingValue * multiplicative)).ToString()
                    });
                    workingList.Remove(definition);
                }

            }

            Advantages = advantages;
            Disadvantages = disadvantages;
            // Every prime attribute not removed above is listed by key, for example "A, B". When
            // none remain, the result is an empty string.
            NeutralStats = string.Join(", ", workingList.Select(t=>t.Key).ToArray());
        }

        public void GoBack()
        {
            Parent.GoBack();
        }

        public void GoForward()
        {
            m_chooseRaceAction.Invoke(m_race);
        }

    }

    /// <summary>
    /// Row data for one modifier. Current and Result are set only on multiplier rows, so additive
    /// rows leave them null.
    /// </summary>
    public class ModifiedAttributeViewModel
    {
        public string Title { get; set; }
        public string Current { get; set; }
        public string Result { get; set; }
    }

}
