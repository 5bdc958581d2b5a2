using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.DataPersistance;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Signals;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using NortaTec.Adventures.Systems.Combat;
using NortaTec.Adventures.Systems.ItemGeneration;
using NortaTec.Core.Services;
using Xunit;

namespace NortaTecAdventures.Tests.Systems
{
    /// <summary>
    /// The rules the adventure jobs rest on beyond the sample IP: the standard combat rounds.
    /// </summary>
    [Collection("Systems")]
    public class AdventureRulesTests
    {
        private readonly SystemsFixture m_fixture;

        public AdventureRulesTests(SystemsFixture fixture)
        {
            m_fixture = fixture;
        }

        /// <summary>
        /// An IP configured with the standard processors: the loser of a round takes the difference
        /// of the attack totals, and each six the loser rolled still hurts the winner (spite).
        /// </summary>
        [Fact]
        public void StandardRoundsEndInAWinAndInALossWithSpiteDamage()
        {
            var dps = new DataPersistanceSystem(new BaseDataPeristanceConfig
            {
                StreamingDataPath = m_fixture.StreamingPath,
                PersistantDataPath = m_fixture.PersistentPath,
            }, Provider.Get<IDataLoader>());
            Provider.Register<IDataPersistanceSystem>(dps);
            try
            {
                dps.LoadIpConfiguration(Path.Combine(m_fixture.Root, "tests", "NortaTecAdventures.Tests", "Systems", "StandardIpConfiguration.lua"));
                var system = new CombatSystem().InitializeProcessors();

                var won = StandardCombat();
                system.ProcessCombat(won);
                TestPlayer.FightRounds(system, won, TestPlayer.Roll(0), TestPlayer.Roll(20));
                Assert.True(won.PlayersSurvived);
                Assert.Equal(RoundResult.Won, won.CurrentRound.Result);
                Assert.Equal(0, won.Monsters[0].GetAttributeValueOrZero("MR"));
                Assert.Equal(10, won.Players[0].GetAttributeValueOrZero("CON"));

                var lost = StandardCombat();
                system.ProcessCombat(lost);
                TestPlayer.FightRounds(system, lost, TestPlayer.Roll(20), TestPlayer.Roll(12, 6, 6));
                Assert.False(lost.PlayersSurvived);
                Assert.Single(lost.Rounds);
                Assert.Equal(RoundResult.Lost, lost.CurrentRound.Result);
                Assert.Equal(-8, lost.Players[0].GetAttributeValueOrZero("CON"));
                Assert.Equal(8, lost.Monsters[0].GetAttributeValueOrZero("MR"));
            }
            finally
            {
                Provider.Register<IDataPersistanceSystem>(m_fixture.Dps);
                m_fixture.Dps.LoadIpConfiguration(m_fixture.IpConfigurationPath(SystemsFixture.IpId));
            }
        }

        private CombatContext StandardCombat()
        {
            // Fighters are clones, as the combat processors make them.
            var monster = new Monster { Name = "Orc" }.CloneMonster();
            monster.Initialize();
            monster.SetAttribute("MR", 10f);
            var player = m_fixture.NewCharacter();
            player.SetAttribute("CON", 10f);
            // Athleticism at the adds threshold: no combat adds.
            player.SetAttribute("ATHL", 12f);
            return new CombatContext
            {
                Monsters = new List<Monster> { monster },
                Players = new List<Character> { player },
            };
        }
    }
}
