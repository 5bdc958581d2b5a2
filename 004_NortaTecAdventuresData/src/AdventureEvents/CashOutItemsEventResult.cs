/*
 * Result of a cash-out event. The event-taking constructor copies the next event id and the
 * treasure-only flag from the event.
 */
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    public class CashOutItemsEventResult : AdventureEventResult<CashOutItemsEvent>
    {
        public bool OnlyTreasure { get; set; }

        public CashOutItemsEventResult()
        {
        }

        public CashOutItemsEventResult(CashOutItemsEvent adventureEvent) : base(adventureEvent)
        {
            NextEventId = adventureEvent.NextEventId;
            this.OnlyTreasure = adventureEvent.OnlyTreasure;
        }
    }
}
