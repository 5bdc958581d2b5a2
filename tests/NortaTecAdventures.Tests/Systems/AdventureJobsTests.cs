using System;
using System.Linq;
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureLogs.Interfaces;
using NortaTec.Adventures.Data.AdventureLogs.LogEntries;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using NortaTec.Adventures.Signals;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using NortaTec.Adventures.Systems.BardsRetelling.Interfaces;
using NortaTec.Adventures.Systems.ItemGeneration;
using NortaTec.Adventures.Systems.User.Interfaces;
using NortaTec.Core.Services;
using Xunit;

namespace NortaTecAdventures.Tests.Systems
{
    /// <summary>
    /// The adventure jobs played through the systems as the program joins them: the runner starts
    /// a sample adventure for a sample character and the choices go through
    /// IAdventureContext.ProcessCurrentEvent. Jack Marlow (ATHL 60) needs 40 on the wheel to sneak
    /// past the warehouse guard (NORMAL 100 - 60).
    /// </summary>
    [Collection("Systems")]
    public class AdventureJobsTests : IDisposable
    {
        private readonly SystemsFixture m_fixture;
        private readonly TestPlayer m_player = new TestPlayer();
        private readonly Character m_character;
        private Adventure m_adventure;

        public AdventureJobsTests(SystemsFixture fixture)
        {
            m_fixture = fixture;
            m_character = fixture.NewCharacter();
        }

        public void Dispose()
        {
            var current = Runner.CurrentAdventure;
            if (current != null)
            {
                AdventureSignals.AdventurePaused.Dispatch(current);
            }
            m_player.Dispose();
        }

        private static IAdventureRunnerSystem Runner => Provider.Get<IAdventureRunnerSystem>();

        private static IAdventureLogSystem Logs => Provider.Get<IAdventureLogSystem>();

        private static UserProfile Profile => Provider.Get<IUserSystem>().CurrentUserProfile;

        private IAdventureContext Start(string adventureId = "innsmouth", Character character = null)
        {
            m_adventure = m_fixture.LoadAdventure(adventureId);
            Runner.StartNewAdventure(m_adventure, character ?? m_character);
            return m_player.Context;
        }

        private void SneakIntoTheWarehouse(int roll)
        {
            m_player.Choose("Enter the warehouse");
            m_player.Choose("Sneak past the guard");
            m_player.SavingRoll(roll);
        }

        [Fact]
        public void J13_NewAdventureEntersItsStartRoomWithItsChoices()
        {
            var context = Start();

            Assert.Same(Runner.CurrentAdventure, context);
            Assert.Equal("harbour", m_player.Room);
            Assert.Equal(new[] { "Search the docks", "Enter the warehouse" }, m_player.Choices);
            Assert.Equal("innsmouth", m_character.InProgressAdventureStoreId);
            Assert.IsType<EnterRoomLogEntry>(context.Log.Entries.Last());
        }

        [Fact]
        public void J14_EveryEventTypeGivesItsResult()
        {
            var innsmouth = Start();
            m_player.Choose("Search the docks");
            SneakIntoTheWarehouse(99);
            m_player.TakeGeneratedItems();
            m_player.Choose("Climb the hill to the chapel");
            m_player.Choose("Read the inscription");
            m_player.Choose("Hire a boat and leave town");

            var miskatonic = Start("miskatonic");
            m_player.Choose("Take the old tome");
            for (int i = 0; i < 100 && !miskatonic.Log.Entries.OfType<ExecuteEventGroupResult>().Any(); i++)
            {
                m_player.Choose("Listen to the whispers");
            }
            m_player.Choose("Descend to the vault");
            m_player.Choose("Search the vault");
            m_player.Fight(enemyRoll: 0, playerRoll: 100);

            Assert.Equal(CompleteAdventureStatus.Completed, innsmouth.Status);
            Assert.Equal(CompleteAdventureStatus.Completed, miskatonic.Status);
            // Every event type of the two samples; the combat event's own result is J15's.
            var results = innsmouth.Log.Entries.Concat(miskatonic.Log.Entries).OfType<IAdventureEventResult>().Select(r => r.GetType()).ToList();
            foreach (var resultType in new[]
            {
                typeof(DisplayGroupEventResult), typeof(ChoiceEventResult), typeof(GotoRoomEventResult), typeof(AquireItemEventResult),
                typeof(SetTagEventResult), typeof(ModifyAttributeResult), typeof(SavingRollResult), typeof(DiceRollResult),
                typeof(SetTagFromLookupEventResult), typeof(CompleteEventGroupEventResult), typeof(GenerateItemsEventResult),
                typeof(DeadCheckEventResult), typeof(QueryEventResult), typeof(QueryCoinValueEventResult), typeof(DivideGoldEventResult),
                typeof(CompleteAdventureResult), typeof(QueryItemEventResult), typeof(ExecuteEventGroupResult),
                typeof(WanderingMonsterEventResult), typeof(QueryAchievementEventResult), typeof(UnAcquireItemsResult),
                typeof(CashOutItemsEventResult), typeof(AchievementEventResult),
            })
            {
                Assert.Contains(resultType, results);
            }
            Assert.Equal("yes", miskatonic.Character.Tags["HasTome"]);
            Assert.True(miskatonic.Adventure.Rooms["library"].Tags.ContainsKey("Whisper"));
            // Three of his own and two from the docks, one struck in the vault.
            Assert.Equal(4, miskatonic.Character.GetItemOrNull("Matches").GetAttributeValueOrZero("QTY"));
            Assert.Null(miskatonic.Character.GetItemOrNull("Old Tome"));
        }

        [Fact]
        public void J15_CombatsEndWonAndLost()
        {
            var context = Start();
            SneakIntoTheWarehouse(0);
            m_player.Choose("Fight the Deep One");

            m_player.Fight(enemyRoll: 0, playerRoll: 100);

            Assert.True(context.Log.Entries.OfType<CombatEventResult>().Single().Success);
            Assert.Equal(100, context.Character.GetAttributeValueOrZero("AP"));
            Assert.Empty(context.CurrentRoom.Items.OfType<Monster>());
            Assert.Contains(Profile.Achievements, a => a.Key == "INNSMOUTH_DEEP_ONE" && a.AchievedByGuid == m_character.Guid);
            Assert.IsType<GenerateItemsEvent>(context.CurrentEvent);

            context = Start("miskatonic");
            m_player.Choose("Descend to the vault");
            m_player.Choose("Search the vault");
            m_player.Fight(enemyRoll: 100, playerRoll: 0);

            Assert.False(context.Log.Entries.OfType<WanderingMonsterEventResult>().Single().Success);
            Assert.True(context.Character.DeadCheck().IsDead);
            Assert.Equal(CompleteAdventureStatus.Party_Wiped, context.Status);
            Assert.True(m_player.ScoreShown);
            Assert.Null(m_player.Score);
            Assert.Null(Runner.CurrentAdventure);
        }

        [Fact]
        public void J16_SavingRollPassesFromTheNeededValue()
        {
            foreach (var (roll, passed) in new[] { (40, true), (39, false) })
            {
                var context = Start();
                SneakIntoTheWarehouse(roll);

                Assert.Equal(passed, context.Log.Entries.OfType<SavingRollResult>().Single().Success);
                Assert.Equal(roll, context.Character.GetAttributeValueOrZero("AP"));
                Assert.Equal(roll, context.CurrentRoom.GetAttributeValueOrZero("SNEAKROLL"));
                Assert.IsType(passed ? typeof(GenerateItemsEvent) : typeof(CombatEvent), context.CurrentEvent);
            }
        }

        [Fact]
        public void J17_TheCrateGivesTheItemItsRollNames()
        {
            var context = Start();
            SneakIntoTheWarehouse(99);

            var generated = m_player.TakeGeneratedItems();

            var crate = ((IAdventureEventContext)Provider.Get<IItemGenerator>()).Targets["generator"]();
            var contents = (RollStringLookupTable)context.ItemGeneratorDefinitions["Crates"].RollLookupTables["CrateContents"];
            var name = contents.Values[(int)crate.GetAttributeValueOrZero("CrateRoll")];
            // A stack generated into the crate comes out one item per unit (two bandages).
            Assert.NotEmpty(generated);
            Assert.All(generated, item => Assert.Equal(name, item.Name));
            Assert.NotNull(context.Character.GetItemOrNull(name));
            Assert.Single(context.Log.Entries.OfType<GenerateItemsEventResult>());
            Assert.Equal(new[] { "Climb the hill to the chapel" }, m_player.Choices);
        }

        [Fact]
        public void J19_J24_PausedAdventureContinuesFromItsSavedLogAndIsDeleted()
        {
            var context = Start();
            m_player.Choose("Search the docks");
            m_player.Choose("Enter the warehouse");
            var attributes = context.Character.Attributes.ToDictionary(a => a.Key, a => a.Value.Value);
            var items = context.Character.Items.Select(i => i.Name + i.GetAttributeValueOrZero("QTY")).OrderBy(n => n).ToList();

            AdventureSignals.AdventurePaused.Dispatch(context);
            Assert.Null(Runner.CurrentAdventure);
            Assert.Equal(TopLevelViewOption.Menu, m_player.TopLevelViews.Last());

            Runner.ContinueLastAdventure(m_fixture.LoadAdventure("innsmouth"), m_character);
            var resumed = Runner.CurrentAdventure;

            Assert.NotSame(context, resumed);
            Assert.Equal("warehouse", resumed.CurrentRoom.Id);
            Assert.Equal(new[] { "Sneak past the guard" }, m_player.Choices);
            Assert.Equal(attributes, resumed.Character.Attributes.ToDictionary(a => a.Key, a => a.Value.Value));
            Assert.Equal(items, resumed.Character.Items.Select(i => i.Name + i.GetAttributeValueOrZero("QTY")).OrderBy(n => n).ToList());

            AdventureSignals.AdventurePaused.Dispatch(resumed);
            AdventureSignals.AbandonPausedAdventure.Dispatch("innsmouth", m_character.Guid.ToString());
            Assert.False(Logs.AdventureLogExists("innsmouth", m_character.Guid.ToString(), true));
        }

        [Fact]
        public void J20_AdventuresEndCompletedOrDead()
        {
            var context = Start();
            SneakIntoTheWarehouse(99);
            m_player.TakeGeneratedItems();
            m_player.Choose("Climb the hill to the chapel");
            m_player.Choose("Hire a boat and leave town");

            Assert.Equal(CompleteAdventureStatus.Completed, context.Status);
            Assert.Equal(99, m_player.Score["AP"]);
            Assert.Equal(99, m_character.GetAttributeValueOrZero("AP"));
            Assert.Equal("", m_character.InProgressAdventureStoreId);
            Assert.True(Logs.AdventureLogExists("innsmouth", m_character.Guid.ToString(), false));

            var dying = m_fixture.NewCharacter();
            dying.SetAttribute("HEALTH", 0f);
            context = Start("innsmouth", dying);
            Assert.Equal("death", m_player.Room);
            m_player.Choose("Your story ends here");

            Assert.Equal(CompleteAdventureStatus.Player_Died, context.Status);
            Assert.True(m_player.ScoreShown);
            Assert.Null(m_player.Score);
            Assert.Null(Runner.CurrentAdventure);
        }

        [Fact]
        public void J21_BardRetellsAFinishedAdventure()
        {
            Start("miskatonic");
            m_player.Choose("Descend to the vault");
            m_player.Choose("Search the vault");
            m_player.Fight(enemyRoll: 0, playerRoll: 100);
            var bards = Provider.Get<IBardRetellingSystem>();

            var bard = bards.GetBardsForAdventure(m_adventure).Single();
            var text = bards.Retell(bard, Logs.GetAdventureLog(m_adventure, m_character, false));

            Assert.Equal("Old Whateley", bard.Bard.Name);
            Assert.Contains("Jack Marlow searched the reading room.", text);
            Assert.Contains("Jack Marlow left the vault empty-handed, and alive.", text);
        }
    }
}
