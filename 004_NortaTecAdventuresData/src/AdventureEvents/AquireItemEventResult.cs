/*
 * Result for an item-acquire event. The event-taking constructor copies NextEventId so play
 * continues from the event's configured successor.
 */
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    public class AquireItemEventResult : AdventureEventResult<AquireItemEvent>
    {
        public AquireItemEventResult()
        {
        }

        public AquireItemEventResult(AquireItemEvent adventureEvent)
            : base(adventureEvent)
        {
            NextEventId = adventureEvent.NextEventId;
        }
    }
}
