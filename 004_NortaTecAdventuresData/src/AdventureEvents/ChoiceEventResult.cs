/*
 * Result of a choice event. The event-taking constructor copies the event's NextEventId into the
 * result.
 */
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    public class ChoiceEventResult : AdventureEventResult<ChoiceEvent>
    {
        public ChoiceEventResult()
        {
        }

        public ChoiceEventResult(ChoiceEvent adventureEvent) : base(adventureEvent)
        {
            NextEventId = adventureEvent.NextEventId;
        }

    }
}
