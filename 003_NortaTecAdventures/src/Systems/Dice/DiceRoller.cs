using System;
using System.Collections.Generic;
using System.Linq;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Signals;

namespace NortaTec.Adventures.Systems.Dice
{
    /// <summary>
    /// Answers the DiceSignals roll requests with real rolls of the configured dice. Each request
    /// is answered at once, inside the dispatch, with a final (not partial) result.
    /// </summary>
    public class DiceRoller
    {
        private static readonly Random Rnd = new Random();

        /// <summary>
        /// The roller answering the signals; a newly initialized roller replaces it, so each
        /// request is answered once.
        /// </summary>
        private static DiceRoller m_listening;

        public DiceRoller Initialize()
        {
            if (m_listening != null)
            {
                DiceSignals.SystemRoll.RemoveListener(m_listening.SystemRollHandler);
                DiceSignals.VisualRoll.RemoveListener(m_listening.VisualRollHandler);
                DiceSignals.EnemyVisualRoll.RemoveListener(m_listening.EnemyVisualRollHandler);
            }
            m_listening = this;
            DiceSignals.SystemRoll.AddListener(SystemRollHandler);
            DiceSignals.VisualRoll.AddListener(VisualRollHandler);
            DiceSignals.EnemyVisualRoll.AddListener(EnemyVisualRollHandler);
            return this;
        }

        /// <summary>
        /// Rolls NumberOfDie dice with as many faces as the DieType's value, e.g. 2 D6 give a
        /// total of 2 to 12.
        /// </summary>
        private RollResults Roll(RollConfiguration configuration, object tag)
        {
            var dieResults = new List<int>();
            for (int i = 0; i < configuration.NumberOfDie; i++)
            {
                dieResults.Add(Rnd.Next(1, (int)configuration.DieType + 1));
            }

            return new RollResults
            {
                Configuration = configuration,
                DieResults = dieResults,
                TotalCount = dieResults.Sum(),
                IsPartialResults = false,
                TagData = tag
            };
        }

        private void SystemRollHandler(RollConfiguration configuration, Action<RollResults> callback, object tag)
        {
            callback(Roll(configuration, tag));
        }

        private void VisualRollHandler(RollConfiguration configuration, Action<RollResults> callback, RollResults existingResults, object tag)
        {
            callback(Roll(configuration, tag));
        }

        private void EnemyVisualRollHandler(RollConfiguration configuration, Action<RollResults> callback, object tag, bool isEnemy)
        {
            callback(Roll(configuration, tag));
        }
    }
}
