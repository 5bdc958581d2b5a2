/*
 * Result of dividing gold. The event-taking constructor copies the amount, its target, target id
 * and attribute, together with the next event id, so the result carries everything needed to apply
 * the split.
 */
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    public class DivideGoldEventResult : AdventureEventResult<DivideGoldEvent>
    {
        public float Amount { get; set; }
        public string AmountTarget { get; set; }
        public string AmountTargetId { get; set; }
        public string AmountAttribute { get; set; }

        public DivideGoldEventResult()
        {
        }

        public DivideGoldEventResult(DivideGoldEvent adventureEvent) : base(adventureEvent)
        {
            NextEventId = adventureEvent.NextEventId;
            Amount = adventureEvent.Amount;
            AmountTarget = adventureEvent.AmountTarget;
            AmountTargetId = adventureEvent.AmountTargetId;
            AmountAttribute = adventureEvent.AmountAttribute;
        }
    }
}
