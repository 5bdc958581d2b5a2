/*
 * Result of a combat event: outcome, monster snapshots and round count, with the next event chosen
 * from the outcome.
 */
using System.Collections.Generic;
using NortaTec.Adventures.Data.AdventureLogs.LogEntries;
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    public class CombatEventResult : AdventureEventResult<CombatEvent>
    {
        public bool Success { get; set; }
        public List<AdventureObjectLog> Monsters { get; set; }
        public int RoundCount { get; set; }

        public CombatEventResult()
        {

        }

        public CombatEventResult(CombatEvent adventureEvent) : base(adventureEvent)
        {
            Success = adventureEvent.Success.GetValueOrDefault();
            // A null Success counts as false, so an undecided fight goes to FailEventId.
            NextEventId = adventureEvent.Success.GetValueOrDefault() ? adventureEvent.SuccessEventId : adventureEvent.FailEventId;
        }
    }
}
