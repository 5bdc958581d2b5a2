using System;
using System.Collections.Generic;
using System.Linq;
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Signals;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using NortaTec.Adventures.Systems.Combat;
using NortaTec.Adventures.Systems.Combat.Interfaces;
using NortaTec.Adventures.Systems.ItemGeneration;
using NortaTec.Core.Services;
using Xunit;

namespace NortaTecAdventures.Tests.Systems
{
    /// <summary>
    /// Does what the adventure screens do with the systems: enters rooms, presses the choices,
    /// fights, spins the saving roll wheel and takes generated items, through the same calls the
    /// view models make.
    /// </summary>
    public sealed class TestPlayer : IDisposable
    {
        public IAdventureContext Context { get; private set; }
        public CombatContext Combat { get; private set; }
        public Dictionary<string, float> Score { get; private set; }
        public bool ScoreShown { get; private set; }
        public List<int> TopLevelViews { get; } = new List<int>();

        private IAdventureContext m_interaction;

        public TestPlayer()
        {
            AdventureSignals.AdventureStarted.AddListener(Started);
            AdventureSignals.AdventureResumed.AddListener(Started);
            AdventureSignals.CurrentRoomChanged.AddListener(RoomChanged);
            AdventureSignals.RequestUserInteraction.AddListener(Interaction);
            CombatSignals.BeginCombat.AddListener(BeginCombat);
            NavigationSignals.AdventureScoreScreen.AddListener(ScoreScreen);
            NavigationSignals.SetTopLevelView.AddListener(TopLevelViews.Add);
        }

        public void Dispose()
        {
            AdventureSignals.AdventureStarted.RemoveListener(Started);
            AdventureSignals.AdventureResumed.RemoveListener(Started);
            AdventureSignals.CurrentRoomChanged.RemoveListener(RoomChanged);
            AdventureSignals.RequestUserInteraction.RemoveListener(Interaction);
            CombatSignals.BeginCombat.RemoveListener(BeginCombat);
            NavigationSignals.AdventureScoreScreen.RemoveListener(ScoreScreen);
            NavigationSignals.SetTopLevelView.RemoveListener(TopLevelViews.Add);
        }

        public string Room => Context.CurrentRoom.Id;

        /// <summary>
        /// The names of the choices the room screen shows for the current event.
        /// </summary>
        public IList<string> Choices
        {
            get
            {
                var displayGroup = Context.CurrentEvent as DisplayGroupEvent;
                if (displayGroup != null)
                {
                    return displayGroup.DisplayIds.Select(id => ((InputRequiredAdventureEvent)displayGroup.EventGroup.GetEvent(id)).Name).ToList();
                }
                return new List<string> { ((InputRequiredAdventureEvent)Context.CurrentEvent).Name };
            }
        }

        /// <summary>
        /// Presses the named choice, as AdventureRoomViewModel does.
        /// </summary>
        public void Choose(string name)
        {
            Assert.Contains(name, Choices);
            var displayGroup = Context.CurrentEvent as DisplayGroupEvent;
            if (displayGroup != null)
            {
                displayGroup.EventToExecute = displayGroup.DisplayIds.Select(id => displayGroup.EventGroup.GetEvent(id))
                    .OfType<InputRequiredAdventureEvent>().First(e => e.Name == name);
            }
            Context.ProcessCurrentEvent();
        }

        /// <summary>
        /// Fights rounds with fixed rolls, as CombatViewModel does with its wheel, until the combat
        /// is over, then continues the adventure.
        /// </summary>
        public void Fight(int enemyRoll, int playerRoll)
        {
            var combat = Combat;
            Assert.NotNull(combat);
            var system = Provider.Get<ICombatSystem>();
            FightRounds(system, combat, Roll(enemyRoll), Roll(playerRoll));
            Combat = null;
            system.ProcessCombat(combat);
        }

        /// <summary>
        /// Plays rounds with the given rolls until the combat system reports the combat over.
        /// </summary>
        public static void FightRounds(ICombatSystem system, CombatContext combat, RollResults enemyRoll, RollResults playerRoll)
        {
            while (combat.CurrentState != CombatState.Completed)
            {
                system.ProcessCombat(combat);
                combat.CurrentRound.EnemyRollResults = enemyRoll;
                system.ProcessCombat(combat);
                combat.CurrentRound.PlayerRollResults = playerRoll;
                system.ProcessCombat(combat);
                system.ProcessCombat(combat);
                Assert.True(combat.Rounds.Count < 50);
            }
        }

        /// <summary>
        /// Spins the saving roll wheel to the given total, as SavingRollViewModel does.
        /// </summary>
        public void SavingRoll(int total)
        {
            var savingRoll = (SavingRollEvent)TakeInteraction();
            float needed = AdventureObject.DifficultyValues[savingRoll.Difficulty] - Context.Character.GetAttributeValueOrZero(savingRoll.Attribute);
            savingRoll.NeededValue = (int)Math.Min(95f, Math.Max(5f, needed));
            savingRoll.RollResults = Roll(total);
            Context.ProcessCurrentEvent();
        }

        /// <summary>
        /// Runs the item generator and takes what it generates, as ItemGenerationViewModel does.
        /// </summary>
        public List<AdventureObject> TakeGeneratedItems()
        {
            var generateItems = (GenerateItemsEvent)TakeInteraction();
            var generator = Provider.Get<IItemGenerator>();
            List<AdventureObject> items = null;
            EventHandler<ItemGenerationCompleteEventArgs> complete = (s, e) => items = e.Items;
            generator.GenerationComplete += complete;
            generator.Initialize(Context.ItemGeneratorDefinitions[generateItems.Generator], generateItems.GeneratorEventGroup, Context);
            // The generator's own choices are pressed as they come up.
            for (int i = 0; items == null && i < 10; i++)
            {
                Context.ProcessCurrentEvent();
            }
            generator.GenerationComplete -= complete;
            Assert.NotNull(items);
            generateItems.GeneratedItems = items;
            generateItems.State = NortaTec.Adventures.Data.AdventureEnums.AdventureEventState.Complete;
            Context.ProcessCurrentEvent();
            return items;
        }

        private AdventureEvent TakeInteraction()
        {
            Assert.Same(Context, m_interaction);
            m_interaction = null;
            return Context.CurrentEvent;
        }

        public static RollResults Roll(int total, params int[] dice)
        {
            return new RollResults { TotalCount = total, DieResults = dice.Length > 0 ? dice.ToList() : new List<int> { total } };
        }

        private void Started(IAdventureContext context)
        {
            Context = context;
            Score = null;
            ScoreShown = false;
        }

        /// <summary>
        /// A room that opens with an event needing no input runs it at once.
        /// </summary>
        private void RoomChanged(IAdventureContext context)
        {
            Context = context;
            if (!context.CurrentEvent.InputRequired)
            {
                context.ProcessCurrentEvent();
            }
        }

        private void Interaction(IAdventureContext context)
        {
            m_interaction = context;
        }

        private void BeginCombat(CombatContext combat, ICombatSystem system)
        {
            Combat = combat;
        }

        private void ScoreScreen(Dictionary<string, float> score, IAdventureContext context)
        {
            Score = score;
            ScoreShown = true;
        }
    }
}
