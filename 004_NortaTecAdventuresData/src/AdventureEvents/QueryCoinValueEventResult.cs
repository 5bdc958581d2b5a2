/*
 * Result of a coin value query. Its constructor accepts any AdventureEvent and sets nothing
 * further.
 */
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    public class QueryCoinValueEventResult : AdventureEventResult<QueryCoinValueEvent>
    {
        public QueryCoinValueEventResult()
        {
        }

        public QueryCoinValueEventResult(AdventureEvent adventureEvent) : base(adventureEvent)
        {
        }
    }
}
