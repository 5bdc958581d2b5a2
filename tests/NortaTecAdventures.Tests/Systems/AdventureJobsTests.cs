using System;
using System.Collections.Generic;
using System.Linq;
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureLogs.Interfaces;
using NortaTec.Adventures.Data.AdventureLogs.LogEntries;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Signals;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using NortaTec.Adventures.Systems.BardsRetelling.Interfaces;
using NortaTec.Adventures.Systems.User.Interfaces;
using NortaTec.Core.Services;
using Xunit;

namespace NortaTecAdventures.Tests.Systems
{
    /// <summary>
    /// The adventure jobs played through the systems as the program joins them: the runner starts
    /// the sample adventure for the sample character and the choices go through
    /// IAdventureContext.ProcessCurrentEvent.
    /// </summary>
    [Collection("Systems")]
    public class AdventureJobsTests : IDisposable
    {
        private readonly SystemsFixture m_fixture;
        private readonly TestPlayer m_player = new TestPlayer();
        private readonly Adventure m_adventure;
        private readonly Character m_character;

        public AdventureJobsTests(SystemsFixture fixture)
        {
            m_fixture = fixture;
            m_adventure = fixture.LoadAdventure("systems_tour");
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

        private IAdventureContext Start()
        {
            Runner.StartNewAdventure(m_adventure, m_character);
            return m_player.Context;
        }

        private List<Type> LoggedResults(IAdventureContext context)
        {
            return context.Log.Entries.Select(e => e.GetType()).ToList();
        }

        [Fact]
        public void J13_NewAdventureEntersItsStartRoomWithItsChoices()
        {
            var context = Start();

            Assert.Same(Runner.CurrentAdventure, context);
            Assert.Equal("hall", m_player.Room);
            Assert.Equal(new[] { "Search the hall", "Go down to the cellar", "Open the vault", "Climb the broken stair", "Leave the house" }, m_player.Choices);
            Assert.Equal("systems_tour", m_character.InProgressAdventureStoreId);
            Assert.IsType<EnterRoomLogEntry>(context.Log.Entries.Last());
        }

        [Fact]
        public void J14_EachEventTypeGivesItsResult()
        {
            var context = Start();

            m_player.Choose("Search the hall");

            var logged = LoggedResults(context);
            foreach (var resultType in new[]
            {
                typeof(DisplayGroupEventResult), typeof(ChoiceEventResult), typeof(ModifyAttributeResult), typeof(SetTagEventResult),
                typeof(SetTagFromLookupEventResult), typeof(QueryEventResult), typeof(AquireItemEventResult), typeof(QueryItemEventResult),
                typeof(AchievementEventResult), typeof(QueryAchievementEventResult), typeof(QueryCoinValueEventResult), typeof(DivideGoldEventResult),
                typeof(CashOutItemsEventResult), typeof(UnAcquireItemsResult), typeof(DiceRollResult), typeof(DeadCheckEventResult),
                typeof(ExecuteEventGroupResult), typeof(WanderingMonsterEventResult),
            })
            {
                Assert.Contains(resultType, logged);
            }
            Assert.Equal("hall", m_player.Room);
            Assert.IsType<DisplayGroupEvent>(context.CurrentEvent);
            Assert.Equal(1, context.Character.GetAttributeValueOrZero("CLUES"));
            Assert.Equal("Curious", context.Character.Tags["Mood"]);
            Assert.Equal("a drowned bell", context.CurrentRoom.Tags["Omen"]);
            Assert.Equal(49, context.Character.GetAttributeValueOrZero("SANITY"));
            Assert.InRange(context.Character.GetAttributeValueOrZero("LASTROLL"), 2, 12);
            Assert.NotNull(context.CurrentRoom.GetItemOrNull("Diary"));
            Assert.Null(context.Character.GetItemOrNull("Idol"));
            Assert.Contains(Provider.Get<IUserSystem>().CurrentUserProfile.Achievements,
                a => a.Key == "FoundTheDiary" && a.AchievedByGuid == m_character.Guid);

            m_player.Choose("Leave the house");
            m_player.Choose("Walk away");

            Assert.Equal(CompleteAdventureStatus.Completed, context.Status);
            Assert.IsType<CompleteAdventureResult>(context.Log.Entries.Last(e => e is CompleteAdventureResult));
        }
    
        [Fact]
        public void J15_CombatsEndWonAndLost()
        {
            var context = Start();
            m_player.Choose("Go down to the cellar");
            m_player.Choose("Fight the ghoul");

            m_player.Fight(enemyRoll: 0, playerRoll: 100);

            var won = context.Log.Entries.OfType<CombatEventResult>().Single();
            Assert.True(won.Success);
            Assert.Equal(2, won.RoundCount);
            Assert.Equal(25, context.Character.GetAttributeValueOrZero("AP"));
            Assert.Null(context.CurrentRoom.GetItemOrNull("Ghoul"));
            Assert.IsType<WanderingMonsterEvent>(context.CurrentEvent);

            m_player.Choose("Something else stirs");
            m_player.Fight(enemyRoll: 100, playerRoll: 0);

            Assert.False(context.Log.Entries.OfType<WanderingMonsterEventResult>().Single().Success);
            Assert.True(context.Character.DeadCheck().IsDead);
            Assert.Equal(CompleteAdventureStatus.Player_Died, context.Status);
            Assert.True(m_player.ScoreShown);
            Assert.Null(m_player.Score);
            Assert.Null(Runner.CurrentAdventure);
        }

        [Fact]
        public void J16_SavingRollsPassAndFail()
        {
            var context = Start();

            m_player.Choose("Climb the broken stair");
            m_player.SavingRoll(61);
            m_player.Choose("Climb the broken stair");
            m_player.SavingRoll(59);

            var rolls = context.Log.Entries.OfType<SavingRollResult>().Select(r => r.Success).ToList();
            Assert.Equal(new[] { true, false }, rolls);
            Assert.Equal(2 * 61 + 2 * 59, context.Character.GetAttributeValueOrZero("AP"));
            Assert.IsType<DisplayGroupEvent>(context.CurrentEvent);
        }

        [Fact]
        public void J17_GeneratedItemsAreAcquired()
        {
            var context = Start();
            m_player.Choose("Open the vault");

            var items = m_player.TakeGeneratedItems();

            Assert.Equal("Silver Locket", items.Single().Name);
            Assert.NotNull(context.Character.GetItemOrNull("Silver Locket"));
            Assert.Single(context.Log.Entries.OfType<GenerateItemsEventResult>());
            Assert.Equal(new[] { "Back to the hall" }, m_player.Choices);
        }

        [Fact]
        public void J19_J24_PausedAdventureContinuesFromItsSavedLogAndIsDeleted()
        {
            var context = Start();
            m_player.Choose("Search the hall");
            m_player.Choose("Open the vault");
            m_player.TakeGeneratedItems();
            var attributes = context.Character.Attributes.ToDictionary(a => a.Key, a => a.Value.Value);
            var items = context.Character.Items.Select(i => i.Name).OrderBy(n => n).ToList();

            AdventureSignals.AdventurePaused.Dispatch(context);
            Assert.Null(Runner.CurrentAdventure);
            Assert.Equal(TopLevelViewOption.Menu, m_player.TopLevelViews.Last());

            Runner.ContinueLastAdventure(m_fixture.LoadAdventure("systems_tour"), m_character);
            var resumed = Runner.CurrentAdventure;

            Assert.NotSame(context, resumed);
            Assert.Equal("vault", resumed.CurrentRoom.Id);
            Assert.Equal(new[] { "Back to the hall" }, m_player.Choices);
            Assert.Equal(attributes, resumed.Character.Attributes.ToDictionary(a => a.Key, a => a.Value.Value));
            Assert.Equal(items, resumed.Character.Items.Select(i => i.Name).OrderBy(n => n).ToList());

            AdventureSignals.AdventurePaused.Dispatch(resumed);
            AdventureSignals.AbandonPausedAdventure.Dispatch(m_adventure.Id, m_character.Guid.ToString());
            Assert.False(Logs.AdventureLogExists(m_adventure.Id, m_character.Guid.ToString(), true));
        }

        [Fact]
        public void J20_AdventuresEndCompletedDiedOrWiped()
        {
            var context = Start();
            m_player.Choose("Climb the broken stair");
            m_player.SavingRoll(50);
            m_player.Choose("Leave the house");
            m_player.Choose("Walk away");

            Assert.Equal(CompleteAdventureStatus.Completed, context.Status);
            Assert.Equal(100, m_player.Score["AP"]);
            Assert.Equal(100, m_character.GetAttributeValueOrZero("AP"));
            Assert.Equal("", m_character.InProgressAdventureStoreId);
            Assert.True(Logs.AdventureLogExists(m_adventure.Id, m_character.Guid.ToString(), false));

            foreach (var end in new[] { ("Walk into the sea", CompleteAdventureStatus.Player_Died), ("Lead everyone into the sea", CompleteAdventureStatus.Party_Wiped) })
            {
                context = Start();
                m_player.Choose("Leave the house");
                m_player.Choose(end.Item1);

                Assert.Equal(end.Item2, context.Status);
                Assert.True(m_player.ScoreShown);
                Assert.Null(m_player.Score);
                Assert.Null(Runner.CurrentAdventure);
            }
        }

        [Fact]
        public void J21_BardRetellsAFinishedAdventure()
        {
            Start();
            m_player.Choose("Search the hall");
            m_player.Choose("Leave the house");
            m_player.Choose("Walk away");
            var bards = Provider.Get<IBardRetellingSystem>();

            var bard = bards.GetBardsForAdventure(m_adventure).Single();
            var text = bards.Retell(bard, Logs.GetAdventureLog(m_adventure, m_character, false));

            Assert.Equal("Old Tom", bard.Bard.Name);
            Assert.Contains("They searched the hall and heard a drowned bell.", text);
            Assert.Contains("At dawn they walked away.", text);
        }
    }
}
