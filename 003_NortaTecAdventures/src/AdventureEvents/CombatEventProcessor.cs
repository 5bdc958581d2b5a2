/*
 * Runs a combat event in two phases, chosen by the event's Success value. The first phase gathers
 * the fighters: clones of the room's monsters or of a monster from MonsterExp, plus the context's
 * character. It stores them in a CombatContext on the event and hands that to ICombatSystem. The
 * second phase, reached once Success is set, can be taken over by a monster's post-combat event
 * group. Otherwise it pays rewards, records kills and removes non-respawning room monsters when
 * the players survived, then logs a CombatEventResult and resets the event. Errors in each step
 * are logged and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureLogs.LogEntries;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using NortaTec.Adventures.Signals;
using NortaTec.Adventures.Systems.AdventureEvents;
using NortaTec.Adventures.Systems.AdventureRunner;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using NortaTec.Adventures.Systems.Combat;
using NortaTec.Adventures.Systems.Combat.Interfaces;
using NortaTec.Core.ErrorHandling;
using NortaTec.Core.Services;

namespace NortaTec.Adventures.AdventureEvents
{
    public class CombatEventProcessor : AdventureEventProcessor<CombatEvent>
    {
        /// <summary>
        /// A null Success means combat is not yet resolved, so combat starts. Any other value means
        /// results are built from the stored CombatContext.
        /// </summary>
        public override IAdventureEventResult Process(CombatEvent adventureEvent, IAdventureContext context)
        {
            return adventureEvent.Success != null ? BuildResults(adventureEvent, context) : PerformCombat(adventureEvent, context);
        }

        private IAdventureEventResult PerformCombat(CombatEvent adventureEvent, IAdventureContext context)
        {
            try
            {
                var combatContext = new CombatContext()
                {
                    AdventureContext = context,
                    Monsters = DeterminMonsters(adventureEvent, context),
                    Players = GetPlayersFromContext(context)
                };

                // Stored on the event so that BuildResults, reached on a later Process call, can
                // read the monsters, players and rounds.
                adventureEvent.CombatContext = combatContext;

                if (combatContext.Monsters.Any())
                {
                    Provider.Get<ICombatSystem>().ProcessCombat(combatContext);
                }
                else
                {
                    // With no monsters there is nothing to fight, so the event counts as won and
                    // results are built at once.
                    Console.WriteLine("There are no monsters in the Room: " + context.CurrentRoom.Id);
                    adventureEvent.Success = true;

                    return BuildResults(adventureEvent, context);
                }

                // Once combat is handed off, no result is returned on this call. The outcome comes
                // from a later Process call made after Success is non-null.
                return null;
            }
            catch (Exception ex)
            {
                ErrorSignals.LogError.Dispatch(new ErrorLog(ex.Message, nameof(CombatEventProcessor), nameof(PerformCombat), ex));
                throw ex;
            }
        }

        /// <summary>
        /// Without MonsterExp, the current room's monsters are used. Otherwise the expression must
        /// evaluate to a Monster, which is cloned MonsterCount times, each clone with QTY 1. A
        /// MonsterCount of 0 or below still yields one clone. If the expression gives no Monster,
        /// the list is empty and PerformCombat treats the event as won.
        /// </summary>
        private List<Monster> DeterminMonsters(CombatEvent combatEvent, IAdventureContext context)
        {
            try
            {
                if (string.IsNullOrEmpty(combatEvent.MonsterExp))
                {
                    return GetMonstersFromRoom(context.CurrentRoom);
                }

                var monsters = new List<Monster>();
                var monster = new AdventureExpression(combatEvent.MonsterExp).Evaluate(context) as Monster;
                if (monster != null)
                {
                    var count = Math.Max(1, combatEvent.MonsterCount);
                    for (int i = 0; i < count; i++)
                    {
                        var newMonster = monster.CloneMonster();
                        newMonster.SetAttribute("QTY", 1f);
                        monsters.Add(newMonster);
                    }
                }
                else
                {
                    Console.WriteLine("Unable to determine Monsters: " + combatEvent.MonsterExp);
                }

                return monsters;
            }
            catch (Exception ex)
            {
                ErrorSignals.LogError.Dispatch(new ErrorLog(ex.Message, nameof(CombatEventProcessor), nameof(DeterminMonsters), ex));
                throw ex;
            }
        }

        /// <summary>
        /// Expands each room monster stack into single fighters, each a clone with QTY 1. A monster
        /// without QTY gets QTY 1 written onto the room item itself. The loop compares i with the
        /// float QTY, so QTY 3 gives three clones, QTY 2.5 also gives three, and QTY 0 gives none.
        /// </summary>
        private List<Monster> GetMonstersFromRoom(Room currentRoom)
        {
            try
            {

                var monsters = new List<Monster>();
                foreach (var rm in currentRoom.Items.OfType<Monster>())
                {
                    if (!rm.HasAttribute("QTY"))
                    {
                        rm.SetAttribute("QTY", 1f);
                    }

                    for (int i = 0; i < rm.GetAttributeValueOrZero("QTY"); i++)
                    {
                        var m = rm.CloneMonster();
                        m.SetAttribute("QTY", 1f);
                        monsters.Add(m);
                    }
                }

                return monsters;
            }
            catch (Exception ex)
            {
                ErrorSignals.LogError.Dispatch(new ErrorLog(ex.Message, nameof(CombatEventProcessor), nameof(GetMonstersFromRoom), ex));
                throw ex;
            }
        }

        private List<Character> GetPlayersFromContext(IAdventureContext context)
        {
            return new List<Character>() { context.Character };
        }

        /// <summary>
        /// Builds the outcome once combat is resolved. A pending post-combat event group ends this
        /// call with null. Otherwise rewards are assigned, kills are counted if the players
        /// survived, and the result is logged after the event is reset.
        /// </summary>
        private IAdventureEventResult BuildResults(CombatEvent adventureEvent, IAdventureContext context)
        {
            try
            {
                var combatContext = adventureEvent.CombatContext as CombatContext;
                // This check comes before rewards, so while a post-combat group is pending, no
                // rewards or kill counts are applied on this call.
                if (HandlePostCombatEvents(adventureEvent, combatContext, context))
                {
                    return null;
                }

                AssignRewards(adventureEvent, combatContext);

                if (combatContext.PlayersSurvived)
                {

                    // Kills are taken from the room's own monster items, not the clones, so a
                    // stack with QTY 3 adds 3 to the kill counts. Monsters from MonsterExp are not
                    // room items, so their fighters (QTY 1 each) are counted instead.
                    var monstersKilled = string.IsNullOrEmpty(adventureEvent.MonsterExp)
                        ? context.CurrentRoom.Items.OfType<Monster>().Cast<AdventureObject>().ToList()
                        : combatContext.Monsters.Cast<AdventureObject>().ToList();

                    foreach (var monster in monstersKilled)
                    {
                        // Monsters flagged RESPAWN stay in the room and can be fought again, but
                        // their kills are still counted below.
                        if (!monster.IsAttributeFlagTrue("RESPAWN"))
                        {
                            context.CurrentRoom.RemoveItem(monster);
                        }

                        var killCount = monster.GetAttributeValueOrZero("QTY");
                        // KillCount grows by the monster's QTY. A MonsterType tag such as "Orc"
                        // also adds the same amount to "KillCount.Orc".
                        context.UserProfile.ModifyAttribute("KillCount", killCount);
                        var monsterType = monster.GetTagOrNull("MonsterType");
                        if (monsterType != null)
                        {
                            var attName = $"KillCount.{monsterType}";
                            context.UserProfile.ModifyAttribute(attName, killCount);
                        }
                    }

                }

                var result = new CombatEventResult(adventureEvent)
                {
                    Monsters = combatContext.Monsters.Select(t => new AdventureObjectLog(t)).ToList(),
                    RoundCount = combatContext.Rounds.Count
                };
                adventureEvent.Reset();

                context.Log.Record(result);

                return result;

            }
            catch (Exception ex)
            {
                ErrorSignals.LogError.Dispatch(new ErrorLog(ex.Message, nameof(CombatEventProcessor), nameof(BuildResults), ex));
                throw ex;
            }
        }

        /// <summary>
        /// Pays out only when Success is exactly true. Every attribute of each fighter's "Rewards"
        /// item is summed by key, and each total is added to every player's base attribute. For
        /// example, two clones that each reward XP 10 give every player +20 XP.
        /// </summary>
        private void AssignRewards(CombatEvent adventureEvent, CombatContext combatContext)
        {
            try
            {
                if (adventureEvent.Success == true)
                {
                    var rewards = new Dictionary<string, float>();

                    foreach (var monster in combatContext.Monsters)
                    {
                        var monstersRewards = monster.GetItemOrNull("Rewards");
                        if (monstersRewards != null)
                        {
                            foreach (var attribute in monstersRewards.Attributes.Values)
                            {
                                if (!rewards.ContainsKey(attribute.Key))
                                {
                                    rewards.Add(attribute.Key, 0);
                                }

                                rewards[attribute.Key] += attribute.Value;
                            }
                        }
                    }

                    if (rewards.Count > 0)
                    {
                        foreach (var reward in rewards)
                        {
                            foreach (var player in combatContext.Players)
                            {
                                player.ModifyBaseAttribute(reward.Key, reward.Value);
                            }
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                ErrorSignals.LogError.Dispatch(new ErrorLog(ex.Message, nameof(CombatEventProcessor), nameof(AssignRewards), ex));
                throw ex;
            }
        }

        private bool HandlePostCombatEvents(CombatEvent adventureEvent, CombatContext combatContext, IAdventureContext context)
        {
            try
            {
                // A null Success picks "PostCombatLoss", the same as false.
                var eventGroupId = adventureEvent.Success == true ? "PostCombatWin" : "PostCombatLoss";

                AdventureEventGroup eventGroup = null;
                // The first fighter whose EventGroups holds this id supplies the group; a fighter
                // without it leaves eventGroup null.
                foreach (var monster in combatContext.Monsters)
                {
                    if (monster.EventGroups != null)
                    {
                        if (monster.EventGroups.TryGetValue(eventGroupId, out eventGroup))
                        {
                            break;
                        }
                    }
                }

                // A group already marked complete is skipped, and normal results follow.
                if (eventGroup != null && !eventGroup.IsComplete)
                {
                    Console.WriteLine($"Post Combat Event Group: {eventGroupId}");

                    var eventContext = new AdventureEventContext();
                    eventContext.Initialize(eventGroup, context);
                    // If the group's current event needs input, listeners are told the current
                    // event changed. Otherwise the context processes it at once. Either way, true
                    // tells BuildResults to stop here.
                    if (eventContext.CurrentEvent.InputRequired && !eventContext.CurrentEvent.SkipNextInputRequired)
                    {
                        AdventureSignals.CurrentEventChanged.Dispatch(context);
                    }
                    else
                    {
                        context.ProcessCurrentEvent();
                    }

                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {

                ErrorSignals.LogError.Dispatch(new ErrorLog(ex.Message, nameof(CombatEventProcessor), nameof(HandlePostCombatEvents), ex));
                throw ex;
            }
        }
    }
}
