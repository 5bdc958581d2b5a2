/*
 * A pass-through step whose only data is the next event id. Clone copies that id and lets the base
 * copy its own fields, and Reset has no per-run state to clear.
 */
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    /// <summary>
    /// An event that only passes play on to NextEventId.
    /// </summary>
    public class ScriptEvent : AdventureEvent, INextEventId
    {
        public int NextEventId { get; set; }

        public override AdventureEvent Clone()
        {
            ScriptEvent result = new ScriptEvent
            {
                NextEventId = NextEventId
            };

            CloneTo(result);

            return result;
        }

        public override void Reset()
        {
        }
    }
}
