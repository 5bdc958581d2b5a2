/*
 * Hands control from a display group event to the event chosen in EventToExecute. While that field
 * is null, Process returns null and the event stays pending. Once it is set, its Id becomes the
 * next event and the chosen event is told to skip its next input requirement.
 */
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using NortaTec.Adventures.Systems.AdventureEvents;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using NortaTec.Core.ErrorHandling;

namespace NortaTec.Adventures.AdventureEvents
{
   public class DisplayGroupEventProcessor : AdventureEventProcessor<DisplayGroupEvent>
   {
      public override IAdventureEventResult Process(DisplayGroupEvent adventureEvent, IAdventureContext context)
      {
         try
         {
            if (adventureEvent.EventToExecute == null)
            {
               return null;
            }

            var nextEventId = adventureEvent.EventToExecute.Id;
            adventureEvent.EventToExecute.SkipNextInputRequired = true;
            // Clearing the field means a later Process call returns null again until a new event
            // is chosen.
            adventureEvent.EventToExecute = null;

            var results = new DisplayGroupEventResult(adventureEvent) { NextEventId = nextEventId };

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
