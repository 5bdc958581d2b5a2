/*
 * Event dividing gold. It holds a fixed Amount, a target, a target id and an attribute that can
 * supply the amount, plus a next event id. Clone copies all five fields and then calls CloneTo.
 */
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    public class DivideGoldEvent : AdventureEvent
    {
        public float Amount { get; set; }
        public string AmountTarget { get; set; }
        public string AmountTargetId { get; set; }
        public string AmountAttribute { get; set; }
        public int NextEventId { get; set; }

        public override AdventureEvent Clone()
        {
            DivideGoldEvent result = new DivideGoldEvent
            {
                Amount = Amount,
                AmountTarget = AmountTarget,
                AmountTargetId = AmountTargetId,
                AmountAttribute = AmountAttribute,
                NextEventId = NextEventId
            };

            CloneTo(result);

            return result;
        }

        public override void Reset()
        {
        }
    }
}
