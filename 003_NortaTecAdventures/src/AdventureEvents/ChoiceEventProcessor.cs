/*
 * Records a choice event: wraps it in a ChoiceEventResult, resets the event, writes the result to
 * the context log and returns it.
 */
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using NortaTec.Adventures.Systems.AdventureEvents;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;

namespace NortaTec.Adventures.AdventureEvents
{
    public class ChoiceEventProcessor : AdventureEventProcessor<ChoiceEvent>
    {
        public override IAdventureEventResult Process(ChoiceEvent adventureEvent, IAdventureContext context)
        {
            // The result is created before Reset runs, so it is built from the event as it was
            // when processed.
            var result = new ChoiceEventResult(adventureEvent);
            adventureEvent.Reset();
            context.Log.Record(result);

            return result;
        }
    }
}
