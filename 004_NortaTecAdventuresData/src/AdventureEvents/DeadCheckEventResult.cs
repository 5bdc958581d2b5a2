/*
 * Result of a dead check. The constructors set neither IsAlive, DeadReason nor NextEventId, so
 * these stay at their defaults until the caller sets them.
 */
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    public class DeadCheckEventResult : AdventureEventResult<DeadCheckEvent>
    {
        public bool IsAlive { get; set; }
        public string DeadReason { get; set; }
        public DeadCheckEventResult()
        {
        }

        public DeadCheckEventResult(DeadCheckEvent adventureEvent) : base(adventureEvent)
        {
        }
    }
}
