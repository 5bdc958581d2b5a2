/*
 * Runs combat as a state machine: each ProcessCombat call performs the step for the context's
 * CurrentState, moves it to the next state and dispatches a combat signal. A round goes from
 * StartNextRound, which appends a RoundContext and applies monster round modifiers, through
 * EnemyRolling and PlayerRolling, which compute attack totals from roll results set on the round.
 * It then reaches RoundComplete, where the configured round processors run in ascending priority
 * order. InitializeProcessors must be called before that step for any processor to run. Completed
 * writes the outcome to the adventure's current event and hands control back to the adventure
 * context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Signals;
using NortaTec.Adventures.Systems.Combat.Interfaces;
using NortaTec.Adventures.Systems.Combat.RoundProcessors;
using NortaTec.Core.Services;

namespace NortaTec.Adventures.Systems.Combat
{

    public class CombatSystem : ICombatSystem
    {
        
        /// <summary>
        /// Keyed by processor priority: SortedList iterates keys in ascending order, and adding a
        /// second processor with the same priority throws ArgumentException.
        /// </summary>
        readonly SortedList<int, ICombatRoundProcessor> m_roundProcessors = new SortedList<int, ICombatRoundProcessor>();
        /// <summary>
        /// Resolved once, when the system is constructed, so the provider must have a persistence
        /// system registered by then; if it returns null, InitializeProcessors adds nothing.
        /// </summary>
        IDataPersistanceSystem dps = Provider.Get<IDataPersistanceSystem>();
        /// <summary>
        /// Maps the processor names used in the IP configuration to the types created for them; a
        /// name not listed here is skipped without error.
        /// </summary>
        Dictionary<string, Type> CombatProcessors = new Dictionary<string, Type>
        {
            { "StandardRoundAttackProcessor", typeof(StandardRoundAttackProcessor)},
            { "CombatDamageRoundProcessor", typeof(CombatDamageRoundProcessor)},
            { "SpiteDamageRoundProcessor", typeof(SpiteDamageRoundProcessor)},
            { "ApplyDamageRoundProcessor", typeof(ApplyDamageRoundProcessor)},
            { "PlayMonsterDefeatSoundsRoundProcessor", typeof(PlayMonsterDefeatSoundsRoundProcessor)},
            { "CombatCompleteCheckRoundProcessor", typeof(CombatCompleteCheckRoundProcessor)},
            { "CthulhuStandardRoundAttackProcessor", typeof(CthulhuStandardRoundAttackProcessor)},
            { "CthulhuCombatDamageRoundProcessor", typeof(CthulhuCombatDamageRoundProcessor)},
            { "CthulhuApplyDamageRoundProcessor", typeof(CthulhuApplyDamageRoundProcessor)},
            { "CthulhuCombatCompleteCheckRoundProcessor", typeof(CthulhuCombatCompleteCheckRoundProcessor)},
        }; 

        public CombatSystem()
        {
        }

        /// <summary>
        /// Each configuration entry pairs a priority (its key) with a processor name (its value).
        /// For example, entries {1: "StandardRoundAttackProcessor", 2: "ApplyDamageRoundProcessor"}
        /// create both processors and run the attack processor before the damage one. Returns this
        /// so the call can be chained after construction.
        /// </summary>
        public ICombatSystem InitializeProcessors ()
        {
            if (dps != null)
            {
                var currentIpConfig = dps.CurrentIpConfiguration;

                if (currentIpConfig != null)
                {
                    var ipCombatProcessors = currentIpConfig.CombatProcessors;

                    foreach (var ipCombatProcessor in ipCombatProcessors)
                    {
                        if (CombatProcessors.ContainsKey(ipCombatProcessor.Value))
                        {
                            // Activator.CreateInstance needs a public parameterless constructor on
                            // the processor type.
                            var processorToAdd = (ICombatRoundProcessor)Activator.CreateInstance(CombatProcessors[ipCombatProcessor.Value]);
                            processorToAdd.Priority = ipCombatProcessor.Key;
                            AddRoundProcessor(processorToAdd);
                        }
                    }
                }
            }
            return this;
        }

        private void AddRoundProcessor(ICombatRoundProcessor roundProcessor)
        {
            m_roundProcessors.Add(roundProcessor.Priority, roundProcessor);
        }

        public void ProcessCombat(CombatContext context)
        {
            // A state not listed here does nothing.
            switch (context.CurrentState)
            {
                case CombatState.BeginCombat:
                    BeginCombat(context);
                    break;
                case CombatState.StartNextRound:
                    StartNextRound(context);
                    break;
                case CombatState.EnemyRolling:
                    HandleEnemyRollResults(context);
                    break;
                case CombatState.PlayerRolling:
                    HandlePlayerRollResults(context);
                    break;
                case CombatState.RoundComplete:
                    HandleRoundComplete(context);
                    break;
                case CombatState.Completed:
                    HandleCompleted(context);
                    break;
            }
        }

        private void BeginCombat(CombatContext context)
        {
            // Set before dispatching, so listeners already see the next state; the system itself
            // is passed along with the context.
            context.CurrentState = CombatState.StartNextRound;
            CombatSignals.BeginCombat.Dispatch(context, this);
        }

        private void StartNextRound(CombatContext context)
        {
            // setup the new round
            context.CurrentRoundId++;
            var newRound = new RoundContext
                               {
                                   RoundId = context.CurrentRoundId
                               };

            context.Rounds.Add(newRound);

            //apply monster modifiers to this round
            ApplyMonsterRoundModifiers(context);

            //apply player modifiers to this round
            ApplyPlayerRoundModifiers(context);

            //update the state  
            context.CurrentState = CombatState.EnemyRolling;
            CombatSignals.CombatUpdated.Dispatch(context);
        }

        private void ApplyMonsterRoundModifiers(CombatContext context)
        {
            foreach (var monster in context.Monsters)
            {
                RoundModifier roundModifier;
                // Modifiers are keyed by round number, so a monster gets only those listed for the
                // round now starting; dead monsters are not filtered out.
                if (monster.RoundModifiers.TryGetValue(context.CurrentRoundId, out roundModifier))
                {
                    foreach (var roundModifierAttr in roundModifier.Attributes)
                    {

                        monster.SetAttribute(roundModifierAttr.Key, roundModifierAttr.Value.Value);

                    }
                }
            }
        }
        private void ApplyPlayerRoundModifiers(CombatContext context)
        {
        }

        private void HandleEnemyRollResults(CombatContext context)
        {
            var ipConfig = dps.CurrentIpConfiguration;
            var rollResults = context.CurrentRound.EnemyRollResults;
            // Without roll results the state stays EnemyRolling, so a later call made once
            // EnemyRollResults is set repeats this step.
            if(rollResults == null)
            {
                Console.WriteLine("Enemy Roll Results are null");
                return;
            }
            // Enemy attack is the dice total plus the configured combat attribute of every living
            // monster. For example, a total of 7 with living monsters at 5 and 3 and a dead one at
            // 4 gives 15.
            context.CurrentRound.EnemyAttack = rollResults.TotalCount + (int)context.Monsters
                .Where(t => !t.DeadCheck().IsDead)
                .Sum(t => t.GetAttributeValueOrZero(ipConfig.CombatValues["Monster"]));
            context.CurrentState = CombatState.PlayerRolling;
            CombatSignals.CombatUpdated.Dispatch(context);
        }

        private void HandlePlayerRollResults(CombatContext context)
        {
            var ipConfig = dps.CurrentIpConfiguration;
            var rollResults = context.CurrentRound.PlayerRollResults;
            if (rollResults == null)
            {
                Console.WriteLine("Player Roll Results are null");
                return;
            }
            // Unlike the enemy total, no dead check filters the players: every player's configured
            // attribute is added to the dice total.
            context.CurrentRound.PlayerAttack = rollResults.TotalCount + (int)context.Players.Sum(t => t.GetAttributeValueOrZero(ipConfig.CombatValues["Player"]));
            context.CurrentState = CombatState.RoundComplete;
            CombatSignals.CombatUpdated.Dispatch(context);
        }

        /// <summary>
        /// Does not change CurrentState itself; unless a processor does, the next ProcessCombat
        /// call runs all processors again on the same round.
        /// </summary>
        private void HandleRoundComplete(CombatContext context)
        {
            // process all round processors
            foreach (var roundProcessorKvp in m_roundProcessors)
            {
                roundProcessorKvp.Value.Process(context);
            }

            CombatSignals.CombatUpdated.Dispatch(context);
        }

        private void HandleCompleted(CombatContext context)
        {
            // If the current event is not a CombatEvent, success and status are left as they are,
            // but the signal and the event processing below still happen.
            var combatEvent = context.AdventureContext.CurrentEvent as CombatEvent;
            if (combatEvent != null)
            {
                combatEvent.Success = context.PlayersSurvived;
                if (!context.PlayersSurvived)
                {
                    context.AdventureContext.Status = CompleteAdventureStatus.Failed;
                }
            }

            // Dispatched before the adventure context processes its current event, so listeners
            // receive the finished combat first.
            CombatSignals.CombatComplete.Dispatch(context);
            context.AdventureContext.ProcessCurrentEvent();
        }
    }
}
