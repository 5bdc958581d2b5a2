using System.Collections.Generic;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    /// <summary>
    /// An event that branches on a list of achievement criteria.
    /// </summary>
    public interface IQueryAchievementCriteriaAdventureEvent
    {
        List<IQueryAchievementCriteria> Criteria { get; set; }
    }
}
