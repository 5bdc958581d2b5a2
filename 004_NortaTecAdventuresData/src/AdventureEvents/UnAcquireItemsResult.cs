using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    /// <summary>
    /// How many items were taken; play goes on to the event's NextEventId.
    /// </summary>
    public class UnAcquireItemsResult : AdventureEventResult<UnAcquireItemsEvent>
    {
        public int UnAcquiredAmount { get; set; }

        public UnAcquireItemsResult()
        {
        }

        public UnAcquireItemsResult(UnAcquireItemsEvent adventureEvent) : base(adventureEvent)
        {
            NextEventId = adventureEvent.NextEventId;
        }
    }
}
