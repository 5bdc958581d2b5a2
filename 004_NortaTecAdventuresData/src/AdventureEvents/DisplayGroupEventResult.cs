/*
 * Result of a display group event. Both constructors leave NextEventId unset.
 */
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    public class DisplayGroupEventResult : AdventureEventResult<DisplayGroupEvent>
    {
        public DisplayGroupEventResult()
        {
        }

        public DisplayGroupEventResult(DisplayGroupEvent adventureEvent) : base(adventureEvent)
        {
        }
    }
}
