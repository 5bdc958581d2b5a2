/*
 * Result of an achievement query. Its constructor accepts any AdventureEvent and leaves
 * NextEventId unset.
 */
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    public class QueryAchievementEventResult : AdventureEventResult<QueryAchievementEvent>
    {
        public QueryAchievementEventResult()
        {
        }

        public QueryAchievementEventResult(AdventureEvent adventureEvent) : base(adventureEvent)
        {
        }
    }
}
