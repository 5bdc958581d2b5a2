/*
 * Picks one of the event's EventIds at random and returns it as the next event id. It then resets
 * the event and logs the result; errors are logged and rethrown.
 */
using System;
using System.Linq;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using NortaTec.Adventures.Systems.AdventureEvents;
using NortaTec.Adventures.Signals;
using NortaTec.Core.ErrorHandling;

namespace NortaTec.Adventures.AdventureEvents
{
    public class RandomChoiceEventProcessor : AdventureEventProcessor<NortaTec.Adventures.Data.AdventureEvents.RandomChoiceEvent>
    {
        public override IAdventureEventResult Process(NortaTec.Adventures.Data.AdventureEvents.RandomChoiceEvent adventureChoiceEvent, IAdventureContext context)
        {
            try
            {
                // A fresh Random is created on every call.
                var random = new System.Random();
                // Next(0, Count) excludes the upper bound, so with three ids the index is 0, 1 or
                // 2, each equally likely.
                var nextEventId = adventureChoiceEvent.EventIds[random.Next(0, adventureChoiceEvent.EventIds.Count)];
                var result = new RandomChoiceEventResult() { NextEventId = nextEventId };
                adventureChoiceEvent.Reset();
                context.Log.Record(result);
                return result;
            }
            catch (Exception e)
            {
                ErrorSignals.LogError.Dispatch(new ErrorLog(e.Message, "RandomChoiceEventProcessor", "Process", e));
                throw e;
            }

        }
    }
}
