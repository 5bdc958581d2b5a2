using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    /// <summary>
    /// The processor sets the next event from the outcome of the check.
    /// </summary>
    public class QueryItemEventResult : AdventureEventResult<QueryItemEvent>
    {
        public QueryItemEventResult()
        {
        }

        public QueryItemEventResult(QueryItemEvent adventureEvent) : base(adventureEvent)
        {
        }
    }
}
