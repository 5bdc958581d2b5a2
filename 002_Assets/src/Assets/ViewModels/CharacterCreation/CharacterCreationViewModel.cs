using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Assets.ViewModels.Common;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Signals;
using NortaTec.Adventures.Systems.CharacterCreator;
using NortaTec.Adventures.Systems.CharacterCreator.Interfaces;
using NortaTec.Core.Services;
using SimpleBind.EventBinding;

namespace Assets.ViewModels.CharacterCreation
{
    /// <summary>
    /// Creates a character by taking the creation engine through its steps: roll the prime values,
    /// assign them (tap two attributes to swap their values), choose a kindred from its About page,
    /// see the adds, then pick a portrait and a name and confirm. Confirming saves the character
    /// through the character manager and returns to the character list. The engine reads the core
    /// data when it is built, so this view model must be created after the metadata has loaded.
    /// </summary>
    public class CharacterCreationViewModel : AbstactNavigationContainer
    {
        private readonly ICharacterCreationEngine m_engine;
        private readonly Random m_random = new Random();
        private bool m_isCreating;
        private SelectableViewModel<AdventureAttribute> m_selectedAttribute;

        public CharacterCreationViewModel()
        {
            m_engine = new CharacterCreationEngine(Provider.Get<IDataPersistanceSystem>());

            Races = new ObservableCollection<SelectableViewModel<CharacterRace>>(
                m_engine.Races.Select(t => new SelectableViewModel<CharacterRace>(t, OnRaceSelected)));

            Header = new CommonHeaderViewModel
            {
                Title = "Create a Character",
                BackCommand = new Command("Back", Back),
                NextCommand = new Command("Next", Next, CanGoNext)
            };
        }

        public CommonHeaderViewModel Header { get; private set; }
        public CreationSteps CurrentStep { get { return m_engine.CurrentStep; } }
        public Character Character { get { return m_engine.Character; } }
        public IList<int> AvailableValues { get { return m_engine.AvailableValues; } }
        public ObservableCollection<SelectableViewModel<AdventureAttribute>> PrimeAttributes { get; private set; }
        public ObservableCollection<SelectableViewModel<CharacterRace>> Races { get; private set; }
        public ObservableCollection<SelectableViewModel<string>> Portraits { get; private set; }
        public float Adds { get { return Character.GetAttributeValueOrZero("ADDS"); } }
        public string Name { get; set; }

        /// <summary>
        /// A new creation starts each time the screen is entered, but not on the return from the
        /// About page, which also arrives here.
        /// </summary>
        public override void NavigatedTo()
        {
            base.NavigatedTo();
            if (!m_isCreating)
            {
                m_isCreating = true;
                m_engine.BeginCreation();
                Name = string.Empty;
                PrimeAttributes = null;
                Portraits = null;
            }
        }

        /// <summary>
        /// Rolls 3d6 once for each prime attribute.
        /// </summary>
        public void RollAttributes()
        {
            var values = new List<int>();
            for (var i = 0; i < m_engine.NumberOfRequiredValues; i++)
            {
                values.Add(m_random.Next(1, 7) + m_random.Next(1, 7) + m_random.Next(1, 7));
            }
            m_engine.SetAvailableValues(values);
        }

        private bool CanGoNext()
        {
            return CurrentStep != CreationSteps.Confirmation || !string.IsNullOrEmpty(Name);
        }

        private void Next()
        {
            var step = CurrentStep;
            if (step == CreationSteps.Confirmation)
            {
                Character.Name = Name;
            }

            if (!m_engine.CompleteCurrentStep())
            {
                return;
            }

            if (step == CreationSteps.RollForPrimeAttributes)
            {
                // The rolled values go to the attributes in order until the player swaps them.
                for (var i = 0; i < m_engine.PrimeAttributes.Count; i++)
                {
                    Character.SetAttribute(m_engine.PrimeAttributes[i], AvailableValues[i]);
                }
                BuildPrimeAttributes();
            }
            else if (step == CreationSteps.CalculateAdds)
            {
                Portraits = new ObservableCollection<SelectableViewModel<string>>(
                    m_engine.PossibleHeroPortraits.Select(t => new SelectableViewModel<string>(t, OnPortraitSelected) { IsSelected = t == Character.ImagePath }));
            }
            else if (step == CreationSteps.Confirmation)
            {
                m_engine.SaveCharacter();
                Exit();
            }
        }

        private void Back()
        {
            if (CurrentStep == CreationSteps.RollForPrimeAttributes)
            {
                Exit();
            }
            else
            {
                m_engine.GotoPreviousStep();
                // Going back past the kindred replaces the attribute objects, so the rows are
                // rebuilt on the current ones.
                if (CurrentStep == CreationSteps.AssignPrimeAttributes)
                {
                    BuildPrimeAttributes();
                }
            }
        }

        private void BuildPrimeAttributes()
        {
            PrimeAttributes = new ObservableCollection<SelectableViewModel<AdventureAttribute>>(
                m_engine.PrimeAttributes.Select(t => new SelectableViewModel<AdventureAttribute>(Character.GetAttributeOrNull(t.Key), OnAttributeSelected)));
            m_selectedAttribute = null;
        }

        private void Exit()
        {
            m_isCreating = false;
            NavigationSignals.SetTopLevelView.Dispatch((int)TopLevelViews.ExistingCharacters);
        }

        /// <summary>
        /// The first tap marks an attribute; a tap on another one swaps their values.
        /// </summary>
        private void OnAttributeSelected(SelectableViewModel<AdventureAttribute> selectable)
        {
            if (m_selectedAttribute == null || m_selectedAttribute == selectable)
            {
                selectable.IsSelected = !selectable.IsSelected;
                m_selectedAttribute = selectable.IsSelected ? selectable : null;
                return;
            }

            var first = m_selectedAttribute.Data;
            var second = selectable.Data;
            var firstValue = first.Value;
            Character.SetAttribute(first.Key, second.Value);
            Character.SetAttribute(second.Key, firstValue);

            m_selectedAttribute.IsSelected = false;
            m_selectedAttribute = null;
        }

        private void OnRaceSelected(SelectableViewModel<CharacterRace> selectable)
        {
            foreach (var race in Races)
            {
                race.IsSelected = race == selectable;
            }
            GoForward(new AboutKindredViewModel(selectable.Data, Character, m_engine, ChooseRace, this));
        }

        private void ChooseRace(CharacterRace race)
        {
            GoBack();
            if (CurrentStep == CreationSteps.ChooseRace)
            {
                Character.Race = race;
                m_engine.CompleteCurrentStep();
            }
        }

        private void OnPortraitSelected(SelectableViewModel<string> selectable)
        {
            foreach (var portrait in Portraits)
            {
                portrait.IsSelected = portrait == selectable;
            }
            Character.ImagePath = selectable.Data;
        }
    }
}
