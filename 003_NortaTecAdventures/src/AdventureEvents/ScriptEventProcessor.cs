/*
 * Passes a script event straight through, with a result that only carries the event's NextEventId.
 * This processor has no try/catch, does not Reset the event and does not record the result in the
 * log.
 */
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using NortaTec.Adventures.Systems.AdventureEvents;
using NortaTec.Adventures.Signals;
using NortaTec.Core.ErrorHandling;

namespace NortaTec.Adventures.AdventureEvents
{
    public class ScriptEventProcessor : AdventureEventProcessor<NortaTec.Adventures.Data.AdventureEvents.ScriptEvent>
    {
        public override IAdventureEventResult Process(NortaTec.Adventures.Data.AdventureEvents.ScriptEvent adventureEvent, IAdventureContext context)
        {
            var result = new ScriptEventResult(adventureEvent);
            result.NextEventId = adventureEvent.NextEventId;
            return result;
        }
    }
}
