/*
 * Input-requiring event listing display ids, with a runtime event to run that is not serialized.
 * Reset clears it.
 */
using System.Collections.Generic;
using System.Linq;
using NortaTec.Adventures.Data.AdventureModels;
using System.Runtime.Serialization;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    public class DisplayGroupEvent : InputRequiredAdventureEvent
    {
        public List<int> DisplayIds { get; set; }

        [IgnoreDataMember]
        public AdventureEvent EventToExecute { get; set; }

        public override AdventureEvent Clone()
        {
            // DisplayIds must be non-null here, because ToList throws on null. The copy keeps
            // later edits to either list apart.
            DisplayGroupEvent result = new DisplayGroupEvent
            {
                DisplayIds = DisplayIds.ToList()
            };

            CloneTo(result);

            return result;
        }

        public override void Reset()
        {
            EventToExecute = null;
        }
    }
}
