/*
 * Result of a wandering-monster event: outcome, monster snapshots and round count. The next event
 * is chosen from the fight outcome alone.
 */
using System.Collections.Generic;
using NortaTec.Adventures.Data.AdventureLogs.LogEntries;
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    public class WanderingMonsterEventResult : AdventureEventResult<WanderingMonsterEvent>
    {
        public bool Success { get; set; }
        public List<AdventureObjectLog> Monsters { get; set; }
        public int RoundCount { get; set; }

        public WanderingMonsterEventResult()
        {

        }

        public WanderingMonsterEventResult(WanderingMonsterEvent adventureEvent) : base(adventureEvent)
        {
            Success = adventureEvent.Success.GetValueOrDefault();
            // A null Success counts as failure. FoundEventId and NotFoundEventId are not used
            // here.
            NextEventId = adventureEvent.Success.GetValueOrDefault()
                ? adventureEvent.SuccessEventId
                : adventureEvent.FailEventId;
        }
    }
}
