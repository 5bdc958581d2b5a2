/*
 * Holds the candidate event ids for a random branch; the processor makes the choice and sets the
 * next event on the result.
 */
using System.Collections.Generic;
using System.Linq;
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    /// <summary>
    /// Goes on to one of EventIds, each equally likely.
    /// </summary>
    public class RandomChoiceEvent : AdventureEvent
    {
        public List<int> EventIds { get; set; }

        public RandomChoiceEvent()
        {
            EventIds = new List<int>();
        }

        public override AdventureEvent Clone()
        {
            // The list is copied, so changing the clone's ids leaves this event's list alone; a
            // null list becomes an empty one.
            RandomChoiceEvent result = new RandomChoiceEvent
            {
                EventIds = EventIds?.ToList() ?? new List<int>()
            };

            CloneTo(result);

            return result;
        }

        public override void Reset()
        {
        }
    }
}
