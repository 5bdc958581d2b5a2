/*
 * Event that cashes out items, with a flag limiting it to treasure and a next event id. Clone
 * copies both fields and then calls CloneTo for the base state.
 */
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    public class CashOutItemsEvent : AdventureEvent
    { 
        public bool OnlyTreasure { get; set; }
        public int NextEventId { get; set; }

        public override AdventureEvent Clone()
        {
            CashOutItemsEvent result = new CashOutItemsEvent
            {
                OnlyTreasure = OnlyTreasure,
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
