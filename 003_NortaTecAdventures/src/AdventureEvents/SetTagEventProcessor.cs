/*
 * Sets a string tag on an adventure object. The target is resolved from TargetExp when it is set,
 * or else by DetermineTarget on Target. The value comes from ValueExp when it is set, or else from
 * the literal Value, and is stored through ToString. A missing target only prints a message; a
 * result is still built, the event Reset and the result logged.
 */
using System;
using NortaTec.Adventures.Systems.AdventureEvents.Interfaces;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using NortaTec.Adventures.Systems.AdventureEvents;
using NortaTec.Adventures.Signals;
using NortaTec.Core.ErrorHandling;

namespace NortaTec.Adventures.AdventureEvents
{
    public class SetTagEventProcessor : AdventureEventProcessor<NortaTec.Adventures.Data.AdventureEvents.SetTagEvent>
    {
        public override IAdventureEventResult Process(NortaTec.Adventures.Data.AdventureEvents.SetTagEvent adventureEvent, NortaTec.Adventures.Systems.AdventureRunner.Interfaces.IAdventureContext context)
        {
            try
            {
                // An expression that evaluates to something other than an AdventureObject becomes
                // null through the as cast and is treated as a missing target.
                var target = string.IsNullOrEmpty(adventureEvent.TargetExp) ? context.DetermineTarget(adventureEvent.Target) :
                    new AdventureExpression(adventureEvent.TargetExp).Evaluate(context) as AdventureObject;
                if (target != null)
                {
                    var value = string.IsNullOrEmpty(adventureEvent.ValueExp) ? adventureEvent.Value :
                                new AdventureExpression(adventureEvent.ValueExp).Evaluate(context);
                    // A null value makes ToString throw, and the catch logs and rethrows that
                    // exception.
                    target.SetTag(adventureEvent.Key, value.ToString());
                }
                else
                {
                    Console.WriteLine("Invalid Target: " + adventureEvent.Target);
                }

                var result = new SetTagEventResult(adventureEvent);
                adventureEvent.Reset();
                context.Log.Record(result);
                return result;
            }
            catch (Exception e)
            {
                ErrorSignals.LogError.Dispatch(new ErrorLog(e.Message, "SetTagEventProcessor", "Process", e));
                throw e;
            }
        }
    }
}
