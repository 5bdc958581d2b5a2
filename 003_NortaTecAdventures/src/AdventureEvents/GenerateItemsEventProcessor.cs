/*
 * Gives generated items to a target after a round of user interaction, driven by the event's
 * State. The first call moves State from Invalid to Processing, requests user interaction and
 * returns null. Calls made while in Processing also return null. In any other state, the items go
 * to the resolved target, interaction is marked complete, and a result listing the items is
 * logged.
 */
using System.Linq;
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureLogs;
using NortaTec.Adventures.Data.AdventureLogs.LogEntries;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using NortaTec.Adventures.Data.AdventureModels.Interfaces.Logs;
using NortaTec.Adventures.Signals;
using NortaTec.Adventures.Systems.AdventureEvents;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using NortaTec.Core.ErrorHandling;

namespace NortaTec.Adventures.AdventureEvents
{
   public class GenerateItemsEventProcessor : AdventureEventProcessor<GenerateItemsEvent>
   {
      public override IAdventureEventResult Process(GenerateItemsEvent adventureEvent, IAdventureContext context)
      {
         try
         {
            if (adventureEvent.State == AdventureEventState.Invalid)
            {
               adventureEvent.State = AdventureEventState.Processing;
               AdventureSignals.RequestUserInteraction.Dispatch(context);

               return null;
            }

            // The event stays pending while in Processing; State has to be moved on elsewhere
            // before the items are handed out.
            if (adventureEvent.State == AdventureEventState.Processing)
            {
               return null;
            }

            var target = context.DetermineTarget(adventureEvent.Target);

            if (target != null)
            {
               target.AquireItems(adventureEvent.GeneratedItems);
            }
            
            AdventureSignals.UserInteractionComplete.Dispatch(context);

            // The items are logged even when no target resolved, so the log lists what was
            // generated, not what was received.
            var results = new GenerateItemsEventResult(adventureEvent)
            {
               GeneratedItems = adventureEvent.GeneratedItems.Select(t => new AdventureObjectLog(t)).ToList(),
               NextEventId = adventureEvent.NextEventId
            };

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
