/*
 * Result of closing an event group. The event-taking constructor sets NextEventId to int.MinValue
 * instead of a configured id.
 */
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    public class CompleteEventGroupEventResult : AdventureEventResult<CompleteEventGroupEvent>
    {
        public CompleteEventGroupEventResult()
        {
        }

        public CompleteEventGroupEventResult(CompleteEventGroupEvent adventureEvent)
            : base(adventureEvent)
        {
            NextEventId = int.MinValue;
        }
    }
}
