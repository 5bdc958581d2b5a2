/*
 * Carries the outcome of a tag write; building it from the event copies NextEventId, so play goes
 * on to the event's next step.
 */
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    public class SetTagEventResult : AdventureEventResult<SetTagEvent>
    {
        public SetTagEventResult()
        {
        }

        public SetTagEventResult(SetTagEvent adventureEvent) : base(adventureEvent)
        {
            NextEventId = adventureEvent.NextEventId;
        }
    }
}
