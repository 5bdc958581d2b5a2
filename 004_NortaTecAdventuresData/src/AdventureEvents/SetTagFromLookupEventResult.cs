/*
 * Result of a tag write from a lookup table; building it from the event copies NextEventId, so
 * play goes on to the step the event names.
 */
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    public class SetTagFromLookupEventResult : AdventureEventResult<SetTagFromLookupEvent>
    {
        public SetTagFromLookupEventResult()
        {
        }

        public SetTagFromLookupEventResult(SetTagFromLookupEvent adventureEvent) : base(adventureEvent)
        {
            NextEventId = adventureEvent.NextEventId;
        }
    }
}
