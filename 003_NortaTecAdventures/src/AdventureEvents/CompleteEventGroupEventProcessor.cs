/*
 * Records the end of an event group. It wraps the event in a CompleteEventGroupEventResult, resets
 * the event, records the result in the context log and returns it. Exceptions are logged through
 * ErrorSignals and rethrown.
 */
using System;
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using NortaTec.Adventures.Systems.AdventureEvents;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using NortaTec.Core.ErrorHandling;

namespace NortaTec.Adventures.AdventureEvents
{
    public class CompleteEventGroupEventProcessor : AdventureEventProcessor<CompleteEventGroupEvent>
    {
        public override IAdventureEventResult Process(CompleteEventGroupEvent adventureEvent, IAdventureContext context)
        {
            try
            {

                // The result is created before Reset, so it reflects the event as processed.
                var eventResult = new CompleteEventGroupEventResult(adventureEvent);
                adventureEvent.Reset();

                context.Log.Record(eventResult);
                return eventResult;
            }
            catch (Exception ex)
            {
                ErrorSignals.LogError.Dispatch(new ErrorLog(ex.Message, nameof(CompleteEventGroupEventProcessor), nameof(Process), ex));
                throw ex;
            }
        }
    }
}
