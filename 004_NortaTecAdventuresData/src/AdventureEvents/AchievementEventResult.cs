/*
 * Result for an achievement event. The event-taking constructor copies NextEventId, so play moves
 * on to the id the event names.
 */
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    public class AchievementEventResult : AdventureEventResult<AchievementEvent>
    {
        public AchievementEventResult()
        {
        }

        public AchievementEventResult(AchievementEvent adventureEvent)
            : base(adventureEvent)
        {
            NextEventId = adventureEvent.NextEventId;
        }
    }
}
