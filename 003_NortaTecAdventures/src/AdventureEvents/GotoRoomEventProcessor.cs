/*
 * Completes a go-to-room event at once: it builds the result from the event, resets the event,
 * records the result in the context log and returns it.
 */
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using NortaTec.Adventures.Systems.AdventureEvents;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using NortaTec.Core.ErrorHandling;

namespace NortaTec.Adventures.AdventureEvents
{
   public class GotoRoomEventProcessor : AdventureEventProcessor<GotoRoomEvent>
   {
      public override IAdventureEventResult Process(GotoRoomEvent adventureEvent, IAdventureContext context)
      {
         try
         {
            // The result is created before Reset so it captures the event's values.
            var results = new GotoRoomEventResult(adventureEvent);

            adventureEvent.Reset();
            context.Log.Record(results);

            return results;
         }
         catch (System.Exception e)
         {
            ErrorSignals.LogError.Dispatch(new ErrorLog(e.Message, this.GetType().Name, "Process", e));
            throw e;
         }
      }
   }
}
