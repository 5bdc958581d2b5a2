/*
 * Event that checks the coin value found by a target expression against one criterion, with a
 * fallback next id that defaults to int.MaxValue.
 */
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    public class QueryCoinValueEvent : AdventureEvent
    {
        public string TargetExp { get; set; }
        public IQueryCriteria Criteria { get; set; }
        public int DefaultNextEventId { get; set; }

        public QueryCoinValueEvent()
        {
            DefaultNextEventId = int.MaxValue;
        }

        public override AdventureEvent Clone()
        {
            // Criteria is a single reference, so the clone and the source share the same criterion
            // object.
            QueryCoinValueEvent result = new QueryCoinValueEvent
            {
                TargetExp = TargetExp,
                Criteria = Criteria,
                DefaultNextEventId = DefaultNextEventId
            };

            CloneTo(result);

            return result;
        }

        public override void Reset()
        {
        }
    }
}
