/*
 * Process is called again for the same event until a result is returned. While Success is null and
 * no completed combat is attached, it hands over to PerformCombat. PerformCombat pits the
 * adventure's character against the monsters from DetermineMonsters, stores the combat on the
 * event and asks ICombatSystem to advance it. Once the attached combat reaches Completed, the
 * outcome is copied onto the event and BuildResults logs the result and resets the event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureLogs.LogEntries;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using NortaTec.Adventures.Systems.AdventureEvents;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using NortaTec.Adventures.Systems.Combat;
using NortaTec.Adventures.Systems.Combat.Interfaces;
using NortaTec.Core.Services;

namespace NortaTec.Adventures.AdventureEvents
{
    /// <summary>
    /// Fights the monsters named by MonsterExp in two passes, like CombatEventProcessor: the first
    /// run starts the fight, and the run after the combat completes builds the outcome.
    /// </summary>
    public class WanderingMonsterEventProcessor : AdventureEventProcessor<WanderingMonsterEvent>
    {
        public override IAdventureEventResult Process(WanderingMonsterEvent adventureEvent, IAdventureContext context)
        {
            // CombatSystem records the outcome only on a CombatEvent, so it is read from the
            // finished combat here.
            var combatContext = adventureEvent.CombatContext as CombatContext;
            // The null check reads the outcome only once. The state must be Completed (5), not
            // Complete, which is the round-complete alias (4).
            if (adventureEvent.Success == null && combatContext != null && combatContext.CurrentState == CombatState.Completed)
            {
                adventureEvent.Success = combatContext.PlayersSurvived;
                // Only a loss changes the adventure's status; a win leaves it untouched.
                if (!combatContext.PlayersSurvived)
                {
                    context.Status = CompleteAdventureStatus.Failed;
                }
            }

            // A non-null Success always leads to BuildResults, which resets the event.
            return adventureEvent.Success != null ? BuildResults(adventureEvent, context) : PerformCombat(adventureEvent, context);
        }

        private IAdventureEventResult PerformCombat(WanderingMonsterEvent adventureEvent, IAdventureContext context)
        {
            var combatContext = new CombatContext()
            {
                AdventureContext = context,
                Monsters = DetermineMonsters(adventureEvent, context),
                Players = new List<Character>() { context.Character }
            };

            // The list is empty when MonsterExp is empty or does not evaluate to a Monster. The
            // event then branches to NotFoundEventId without storing or running any combat.
            if (!combatContext.Monsters.Any())
            {
                Console.WriteLine("Unable to determine Monsters: " + adventureEvent.MonsterExp);
                var result = new WanderingMonsterEventResult(adventureEvent) { NextEventId = adventureEvent.NotFoundEventId };
                // The result has already read the event, so resetting it here does not change what
                // is logged.
                adventureEvent.Reset();
                context.Log.Record(result);
                return result;
            }

            adventureEvent.CombatContext = combatContext;
            Provider.Get<ICombatSystem>().ProcessCombat(combatContext);
            // Null means no result yet; the outcome is built by a later Process call once the
            // combat is completed.
            return null;
        }

        private List<Monster> DetermineMonsters(WanderingMonsterEvent adventureEvent, IAdventureContext context)
        {
            var monsters = new List<Monster>();
            if (string.IsNullOrEmpty(adventureEvent.MonsterExp))
            {
                return monsters;
            }

            var monster = new AdventureExpression(adventureEvent.MonsterExp).Evaluate(context) as Monster;
            if (monster != null)
            {
                // MonsterCount of 0 or below still gives one monster; MonsterCount 3 gives three.
                for (int i = 0; i < Math.Max(1, adventureEvent.MonsterCount); i++)
                {
                    var newMonster = monster.CloneMonster();
                    // Each entry is a separate CloneMonster result with QTY 1, so the number
                    // fought is the list length.
                    newMonster.SetAttribute("QTY", 1f);
                    monsters.Add(newMonster);
                }
            }

            return monsters;
        }

        private IAdventureEventResult BuildResults(WanderingMonsterEvent adventureEvent, IAdventureContext context)
        {
            // The cast relies on the combat context that PerformCombat stored and that Process
            // found completed.
            var combatContext = adventureEvent.CombatContext as CombatContext;
            var result = new WanderingMonsterEventResult(adventureEvent)
            {
                Monsters = combatContext.Monsters.Select(t => new AdventureObjectLog(t)).ToList(),
                RoundCount = combatContext.Rounds.Count
            };
            // Reset follows building the result, which has already read the monsters and round
            // count from the combat.
            adventureEvent.Reset();

            context.Log.Record(result);

            return result;
        }
    }
}
