using System.Collections.Generic;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    /// <summary>
    /// An event that branches on a list of query criteria.
    /// </summary>
    public interface IQueryCriteriaAdventureEvent
    {
        List<IQueryCriteria> Criteria { get; set; }
    }
}
