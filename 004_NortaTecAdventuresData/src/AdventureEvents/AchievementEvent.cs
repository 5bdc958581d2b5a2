/*
 * Adventure event holding an achievement key and a next event id. Clone copies both and then calls
 * CloneTo for the shared base state, and Reset has nothing to clear.
 */
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    public class AchievementEvent : AdventureEvent, INextEventId
    {
        public string Key { get; set; }
        public int NextEventId { get; set; }

        public override AdventureEvent Clone()
        {
            AchievementEvent clone = new AchievementEvent { Key = Key, NextEventId = NextEventId };
            CloneTo(clone);

            return clone;
        }

        public override void Reset()
        {
        }
    }
}
