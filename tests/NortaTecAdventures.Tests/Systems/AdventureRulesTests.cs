using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NortaTec.Adventures.AdventureEvents;
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureLogs;
using NortaTec.Adventures.Data.AdventureLogs.LogEntries;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using NortaTec.Adventures.Data.DataPersistance;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Systems.Achievements;
using NortaTec.Adventures.Systems.AdventureRunner;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using NortaTec.Adventures.Systems.Combat;
using NortaTec.Adventures.Systems.Combat.Interfaces;
using NortaTec.Adventures.Systems.Combat.RoundProcessors;
using NortaTec.Adventures.Systems.ItemGeneration;
using NortaTec.Adventures.Systems.User.Interfaces;
using NortaTec.Core.Services;
using NortaTecAdventures.Tests.Play;
using NortaTecAdventures.Tests.Program;
using Xunit;

namespace NortaTecAdventures.Tests.Systems
{
    /// <summary>
    /// The rules the adventure jobs rest on beyond the sample IP: the standard combat rounds, the
    /// Cthulhu rounds' damage, kills, items taken by share, jewel generation, resuming a log, copies
    /// of the adventure's parts, and inventory removals.
    /// </summary>
    public class AdventureRulesTests
    {
        /// <summary>
        /// An IP configured with the standard processors: the loser of a round takes the difference
        /// of the attack totals, and each six the loser rolled still hurts the winner (spite).
        /// </summary>
        [Fact]
        public void StandardRoundsEndInAWinAndInALossWithSpiteDamage()
        {
            string persistent = Path.Combine(Path.GetTempPath(), "nortatec-rules-" + Guid.NewGuid().ToString("N"));
            string streaming = TestProgram.StreamingAssetsPath();
            string ipData = Path.Combine(streaming, "IP_Data", "Cthulhu");
            var dps = new DataPersistanceSystem(new BaseDataPeristanceConfig
            {
                StreamingDataPath = streaming,
                PersistantDataPath = persistent,
            }, new FileSystemDataLoader { EnableEncryption = true, AllowPlainTextRetry = true });
            Provider.Register<IDataPersistanceSystem>(dps);
            try
            {
                dps.LoadIpConfiguration(Path.Combine(streaming, "..", "..", "tests", "NortaTecAdventures.Tests", "Systems", "StandardIpConfiguration.lua"));
                dps.VerifyIpDefaultCharacters(Path.Combine(ipData, "DefaultCharacters"));
                var system = new CombatSystem().InitializeProcessors();

                var won = StandardCombat(dps);
                system.ProcessCombat(won);
                FightRounds(system, won, Roll(0), Roll(20));
                Assert.True(won.PlayersSurvived);
                Assert.Equal(RoundResult.Won, won.CurrentRound.Result);
                Assert.Equal(0, won.Monsters[0].GetAttributeValueOrZero("MR"));
                Assert.Equal(10, won.Players[0].GetAttributeValueOrZero("CON"));

                var lost = StandardCombat(dps);
                system.ProcessCombat(lost);
                FightRounds(system, lost, Roll(20), Roll(12, 6, 6));
                Assert.False(lost.PlayersSurvived);
                Assert.Single(lost.Rounds);
                Assert.Equal(RoundResult.Lost, lost.CurrentRound.Result);
                Assert.Equal(-8, lost.Players[0].GetAttributeValueOrZero("CON"));
                Assert.Equal(8, lost.Monsters[0].GetAttributeValueOrZero("MR"));
            }
            finally
            {
                dps.LoadIpConfiguration(Path.Combine(ipData, "Metadata", "IpConfiguration.lua"));
                Directory.Delete(persistent, true);
            }
        }

        /// <summary>Each side's damage is rolled from its minimum to its maximum, both included.</summary>
        [Fact]
        public void CthulhuRoundsRollTheTopOfTheirDamageRanges()
        {
            var monster = new Monster { Name = "Ghoul" }.CloneMonster();
            monster.SetAttribute("DMIN", 1f);
            monster.SetAttribute("DMAX", 2f);
            var player = new Character { Name = "Ada", Items = new List<AdventureObject>() };
            player.SetAttribute("DAMAGEVALUEMIN", 1f);
            player.SetAttribute("DAMAGEVALUEMAX", 2f);
            var combat = new CombatContext { Monsters = new List<Monster> { monster }, Players = new List<Character> { player }, CurrentRoundId = 1 };
            combat.Rounds.Add(new RoundContext());
            var taken = new HashSet<int>();
            var dealt = new HashSet<int>();
            for (int i = 0; i < 64; i++)
            {
                combat.CurrentRound.EnemyAttack = i % 2;
                combat.CurrentRound.PlayerAttack = 1 - i % 2;
                new CthulhuStandardRoundAttackProcessor().Process(combat);
                taken.Add(combat.CurrentRound.PlayerDamage);
                dealt.Add(combat.CurrentRound.EnemyDamage);
            }
            Assert.Contains(2, taken);
            Assert.Contains(2, dealt);
        }

        /// <summary>
        /// On a started adventure: a won fight against a monster from an expression counts its
        /// fighter and leaves the room's own monsters; every kill is saved with the profile, also
        /// after the kill achievement is unlocked; the trophies list without a character; a reset
        /// profile is the one the provider gives.
        /// </summary>
        [Fact]
        public void KillsFromAnExpressionAreCountedAndSaved()
        {
            using (var program = TestProgram.Run(previews: true))
            {
                new AdventurePlayer(program).Start("innsmouth", "Jack Marlow");
                var context = Provider.Get<IAdventureRunnerSystem>().CurrentAdventure;
                var bystander = new Monster { Name = "Ghoul" };
                bystander.SetAttribute("QTY", 3f);
                context.CurrentRoom.AquireItems(new List<AdventureObject> { bystander });
                for (int fight = 1; fight <= 2; fight++)
                {
                    var fighter = new Monster { Name = "Deep One" }.CloneMonster();
                    fighter.SetAttribute("QTY", 1f);
                    fighter.Tags["MonsterType"] = "DeepOne";
                    var combat = new CombatContext { Monsters = new List<Monster> { fighter }, Players = new List<Character> { context.Character }, PlayersSurvived = true };
                    new CombatEventProcessor().Process(new CombatEvent { MonsterExp = "global.Deep One", Success = true, CombatContext = combat }, context);
                    Assert.Equal(fight, Provider.Get<IDataPersistanceSystem>().LoadUserProfile().GetAttributeValueOrZero("KillCount.DeepOne"));
                }
                Assert.Contains(bystander, context.CurrentRoom.Items);
                Assert.Equal(2, context.UserProfile.GetAttributeValueOrZero("KillCount"));
                Assert.Contains(context.UserProfile.Achievements, a => a.Key == "INNSMOUTH_KILLS");
                Assert.NotEmpty(Provider.Get<IAchievementSystem>().GetAllAchievementByCharacter(null));

                Provider.Get<IUserSystem>().ResetUserProfile();
                Assert.Same(Provider.Get<IUserSystem>().CurrentUserProfile, Provider.Get<UserProfile>());
            }
        }

        /// <summary>
        /// On a started adventure: Percent mode takes that share of the held items; a jewel roll
        /// missing from the jewel set gives no jewel, and the generation completes.
        /// </summary>
        [Fact]
        public void ItemsTakenByShareAndAJewelRollWithoutAJewel()
        {
            using (var program = TestProgram.Run(previews: true))
            {
                new AdventurePlayer(program).Start("innsmouth", "Jack Marlow");
                var context = Provider.Get<IAdventureRunnerSystem>().CurrentAdventure;
                int held = context.Character.GetQuantityOfItem("Matches");
                var taken = (UnAcquireItemsResult)new UnAcquireItemsEventProcessor().Process(new UnAcquireItemsEvent { TargetExp = "player", ItemsExp = "Matches", Mode = UnAcquireMode.Percent, Action = UnAcquireAction.Discard, Quantity = 50 }, context);
                Assert.Equal(held / 2, taken.UnAcquiredAmount);
                Assert.Equal(held - held / 2, context.Character.GetQuantityOfItem("Matches"));

                var generators = Provider.Get<IDataPersistanceSystem>().LoadAdventure(Path.Combine(TestProgram.StreamingAssetsPath(), "..", "..", "tests", "NortaTecAdventures.Tests", "Systems", "Generators.lua")).ItemGeneratorDefinitions;
                var roomEvent = context.CurrentEvent;
                List<AdventureObject> generated = null;
                var generator = new ItemGenerator();
                generator.GenerationComplete += (sender, e) => generated = e.Items;
                generator.Initialize(generators["Jewels"], null, context);
                Assert.Empty(generated);
                Assert.Same(roomEvent, context.CurrentEvent);
            }
        }

        /// <summary>A log whose equipped-item entry comes before any character entry still resumes.</summary>
        [Fact]
        public void ALogWithoutACharacterEntryResumes()
        {
            string streaming = TestProgram.StreamingAssetsPath();
            var dps = new DataPersistanceSystem(new BaseDataPeristanceConfig { StreamingDataPath = streaming }, new FileSystemDataLoader { EnableEncryption = true, AllowPlainTextRetry = true });
            var adventure = dps.LoadAdventure(Path.Combine(streaming, "IP_Data", "Cthulhu", "Adventures", "innsmouth.lua"));
            var character = new Character { Name = "Ada" };
            var log = new AdventureLog { Entries = new List<IAdventureLogEntry> { new CharacterEquippedItemsUpdatedLogEntry(character, new Item { Name = "Revolver" }), new EnterRoomLogEntry(adventure.Rooms["harbour"]) } };
            var context = new AdventureContext(adventure, character, log, null, new UserProfile());

            context.SetAdventureState();

            Assert.Equal("harbour", context.CurrentRoom.Id);
            context.Dispose();
        }

        /// <summary>
        /// Copies keep their own fields (an adventure's rooms and events are cloned at its start),
        /// and unassigned event ids start at 1, the start event.
        /// </summary>
        [Fact]
        public void CopiesKeepTheirFields_AndUnassignedEventIdsStartAtOne()
        {
            var text = (BardTextEvent)new BardTextEvent { Id = 2, Text = "You enter {{room}}.", Replacements = new Dictionary<string, List<string>>(), NextEventId = 3 }.Clone();
            Assert.Equal(new object[] { "You enter {{room}}.", 3 }, new object[] { text.Text, text.NextEventId });
            Assert.NotNull(text.Replacements);
            Assert.Equal("Humans", ((CharacterRace)new CharacterRace { Demonym = "Humans" }.Clone()).Demonym);
            var room = new Room { Id = "hall", RoomTypeId = 2, DisplayIndex = 5 }.CloneRoom();
            Assert.Equal(new[] { 2, 5 }, new[] { room.RoomTypeId, room.DisplayIndex });

            var start = new ChoiceEvent();
            var group = new AdventureEventGroup(new List<AdventureEvent> { start, new ChoiceEvent() });
            Assert.Same(start, group.CurrentAdventureEvent);
            Assert.Equal(1, start.Id);
        }

        /// <summary>
        /// A removal spanning stacks takes only what is left from the last one, and an equipped item
        /// taken away leaves its slot even when the bag is full.
        /// </summary>
        [Fact]
        public void RemovalsSpanningStacks_AndOfEquippedItemsInAFullBag()
        {
            var chest = new AdventureObject { Items = new List<AdventureObject> { Stack("Coin", 2), Stack("Coin", 5) } };
            Assert.Equal(4, chest.RemoveItemQuantity("Coin", 4));
            Assert.Equal(3, chest.Items.Single().GetAttributeValueOrZero("QTY"));

            var sword = Stack("Sword", 1, "EQUIP", "EQUIPD", "WEPN");
            var character = new Character { Name = "Ada", Items = new List<AdventureObject> { sword, Stack("Dagger", 1, "EQUIP", "EQUIPD", "WEPN"), Stack("Lantern", 1) } };
            character.Attributes["INVBASESIZE"] = new AdventureAttribute { Value = 1 };
            character.Initialize();
            Assert.Equal(2, character.EquippedItems.Count);

            Assert.True(character.RemoveItem(sword));
            Assert.Equal(1, character.RemoveItemQuantity("Dagger", 1));
            Assert.Empty(character.EquippedItems);
            Assert.Equal(1, character.GetAttributeValueOrZero("INVCURRSIZE"));
        }

        private static AdventureObject Stack(string name, int quantity, params string[] flags)
        {
            var item = new Item { Name = name };
            item.Attributes["QTY"] = new AdventureAttribute { Value = quantity };
            foreach (var flag in flags)
            {
                item.Attributes[flag] = new AdventureAttribute { Value = 1 };
            }
            return item;
        }

        private static CombatContext StandardCombat(IDataPersistanceSystem dps)
        {
            // Fighters are clones, as the combat processors make them.
            var monster = new Monster { Name = "Orc" }.CloneMonster();
            monster.Initialize();
            monster.SetAttribute("MR", 10f);
            var player = dps.LoadAllCharacters().First();
            player.SetAttribute("CON", 10f);
            // Athleticism at the adds threshold: no combat adds.
            player.SetAttribute("ATHL", 12f);
            return new CombatContext
            {
                Monsters = new List<Monster> { monster },
                Players = new List<Character> { player },
            };
        }

        /// <summary>
        /// Plays rounds with the given rolls, as CombatViewModel does with its wheel, until the
        /// combat system reports the combat over.
        /// </summary>
        private static void FightRounds(ICombatSystem system, CombatContext combat, RollResults enemyRoll, RollResults playerRoll)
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

        private static RollResults Roll(int total, params int[] dice)
        {
            return new RollResults { TotalCount = total, DieResults = dice.Length > 0 ? dice.ToList() : new List<int> { total } };
        }
    }
}
