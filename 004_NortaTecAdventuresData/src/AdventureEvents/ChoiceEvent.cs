/*
 * Input-requiring event that holds only a next event id. Clone copies that id and then calls
 * CloneTo, and Reset clears nothing.
 */
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    public class ChoiceEvent : InputRequiredAdventureEvent
    {
        public int NextEventId { get; set; }

        public override AdventureEvent Clone()
        {
            ChoiceEvent result = new ChoiceEvent
            {
                NextEventId = NextEventId
            };

            CloneTo(result);

            return result;
        }

        public override void Reset()
        {
        }
    }
}
