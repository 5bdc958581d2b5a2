using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.DataPersistance;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Systems.Combat;
using NortaTec.Adventures.Systems.Combat.Interfaces;
using NortaTec.Core.Services;
using NortaTecAdventures.Tests.Program;
using Xunit;

namespace NortaTecAdventures.Tests.Systems
{
    /// <summary>
    /// The rules the adventure jobs rest on beyond the sample IP: the standard combat rounds, copies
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
