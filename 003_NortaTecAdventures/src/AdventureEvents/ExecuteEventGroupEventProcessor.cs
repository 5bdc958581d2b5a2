/*
 * Runs a named event group from a target as a nested step over two calls. The first call marks the
 * event started and looks up the group on the target, falling back to the room. If the group has
 * events, it sets up a child event context and returns null so the parent waits. The next call
 * sees ExecutionStarted and finishes, passing on the child's NextRoomId. When the target or group
 * is missing or empty, the first call prints a console message and finishes at once.
 */
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureLogs;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using NortaTec.Adventures.Data.AdventureModels.Interfaces.Logs;
using NortaTec.Adventures.Systems.AdventureEvents;
using NortaTec.Adventures.Systems.AdventureRunner;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using NortaTec.Core.ErrorHandling;

namespace NortaTec.Adventures.AdventureEvents
{
   public class ExecuteEventGroupEventProcessor : AdventureEventProcessor<ExecuteEventGroupEvent>
   {
      public override IAdventureEventResult Process(ExecuteEventGroupEvent adventureEvent, IAdventureContext context)
      {
         try
         {
            // ExecutionStarted is the phase flag. It is set at the very start of StartExecution,
            // before any lookup.
            return adventureEvent.ExecutionStarted ? CompleteExection(adventureEvent, context) : StartExecution(adventureEvent, context);
         }
         catch (System.Exception e)
         {
            ErrorSignals.LogError.Dispatch(new ErrorLog(e.Message, this.GetType().Name, "Process", e));
            throw e;
         }
      }

      private IAdventureEventResult StartExecution(ExecuteEventGroupEvent adventureEvent, IAdventureContext context)
      {
         adventureEvent.ExecutionStarted = true;

         // A null from the named target makes the lookup retry with the target name "room", so the
         // group id is then looked up there.
         var target = context.DetermineTarget(adventureEvent.Target) ?? context.DetermineTarget("room");

         if (target == null)
         {
            System.Console.WriteLine("Unable to find Target: " + adventureEvent.Target);
         }
         else
         {
            AdventureEventGroup group;

            if (!target.EventGroups.TryGetValue(adventureEvent.EventGroupId, out group))
            {
               System.Console.WriteLine(string.Format("Unable to find Event Group '{0}' on Target '{1}'", adventureEvent.EventGroupId, adventureEvent.Target));
            }
            else
            {
               group.Initialize();

               // The event count is read only after Initialize has run on the group.
               if (group.NumberOfEvents <= 0)
               {
                  System.Console.WriteLine(string.Format("Event Group is Empty '{0}' on Target '{1}'", adventureEvent.EventGroupId, adventureEvent.Target));
               }
               else
               {
                  var eventContext = new AdventureEventContext();

                  eventContext.Initialize(group, context);
                  eventContext.RaiseGlobalSignals = true;

                  // Returning null keeps this event pending; the finishing result comes from
                  // CompleteExection on a later call.
                  return null;
               }
            }
         }

         // Reached only on the failure paths, so the event ends straight away with its own
         // NextEventId.
         var results = new ExecuteEventGroupResult(adventureEvent) { NextEventId = adventureEvent.NextEventId };

         adventureEvent.Reset();
         context.Log.Record(results);

         return results;
      }

      private IAdventureEventResult CompleteExection(ExecuteEventGroupEvent adventureEvent, IAdventureContext context)
      {
         var results = new ExecuteEventGroupResult(adventureEvent) { NextEventId = adventureEvent.NextEventId };

         // Only the room change is taken from the child. Without a child result, NextRoomId keeps
         // whatever the new result started with.
         if (context.LastChildContextResult != null)
         {
            results.NextRoomId = context.LastChildContextResult.NextRoomId;
         }

         adventureEvent.Reset();
         context.Log.Record(results);

         return results;
      }
   }
}
