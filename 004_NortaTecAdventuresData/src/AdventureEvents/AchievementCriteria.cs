/*
 * Matches when its Value appears exactly among the given strings, carrying the event id to follow
 * on a match.
 */
using System.Linq;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    public class AchievementCriteria : IQueryAchievementCriteria
    {
        public string Value { get; set; }
        public int NextEventId { get; set; }

        public bool MeetsCriteria(string[] value)
        {
            return value.Contains(Value);
        }
    }
}
