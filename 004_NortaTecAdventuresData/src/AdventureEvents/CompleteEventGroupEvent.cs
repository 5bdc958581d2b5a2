/*
 * Event with no data of its own that closes an event group. Clone only calls CloneTo.
 */
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    public class CompleteEventGroupEvent : AdventureEvent
    {
        public override AdventureEvent Clone()
        {
            CompleteEventGroupEvent clone = new CompleteEventGroupEvent();
            CloneTo(clone);
            return clone;
        }

        public override void Reset()
        {
        }
    }
}
