using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    /// <summary>
    /// The processor sets the next event from the criterion that matched.
    /// </summary>
    public class QueryEventResult : AdventureEventResult<QueryEvent>
    {
        public QueryEventResult()
        {
        }

        public QueryEventResult(QueryEvent adventureEvent) : base(adventureEvent)
        {
        }
    }
}
