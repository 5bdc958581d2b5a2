/*
 * Event that looks up an achievement. It carries a list of achievement criteria, a NextEventId and
 * a fallback DefaultNextEventId.
 */
using System.Collections.Generic;
using System.Linq;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    public class QueryAchievementEvent : AdventureEvent, IQueryAchievementCriteriaAdventureEvent
    {
        public string Achievement { get; set; }
        public int NextEventId { get; set; }
        public List<IQueryAchievementCriteria> Criteria { get; set; }
        public int DefaultNextEventId { get; set; }

        /// <summary>
        /// The fallback next id defaults to int.MaxValue, and Criteria stays null until it is set.
        /// </summary>
        public QueryAchievementEvent()
        {
            DefaultNextEventId = int.MaxValue;
        }

        public override AdventureEvent Clone()
        {
            // Criteria is copied into a new list, and a null list becomes empty. The criterion
            // objects themselves are shared with the source.
            QueryAchievementEvent result = new QueryAchievementEvent
            {
                Achievement = Achievement,
                NextEventId = NextEventId,
                Criteria = Criteria?.ToList() ?? new List<IQueryAchievementCriteria>(),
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
