/*
 * Checks a target and names two next events, one for the alive case and one for the dead case.
 * Clone copies all three fields and then calls CloneTo.
 */
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    public class DeadCheckEvent : AdventureEvent
    {
        public string Target { get; set; }
        public int AliveEventId { get; set; }
        public int DeadEventId { get; set; }

        public override AdventureEvent Clone()
        {
            DeadCheckEvent result = new DeadCheckEvent
            {
                Target = Target,
                AliveEventId = AliveEventId,
                DeadEventId = DeadEventId
            };
            
            CloneTo(result);

            return result;
        }

        public override void Reset()
        {
        }
    }
}
