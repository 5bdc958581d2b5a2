/*
 * Checks whether a target is dead and picks the next event. The event's Target is resolved through
 * the context, and its DeadCheck chooses between DeadEventId and AliveEventId. The event is reset,
 * and the result is recorded in the context log and returned; any exception is logged and
 * rethrown.
 */
using System;
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using NortaTec.Adventures.Systems.AdventureEvents;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using NortaTec.Core.ErrorHandling;

namespace NortaTec.Adventures.AdventureEvents
{
    public class DeadCheckEventProcessor : AdventureEventProcessor<DeadCheckEvent>
    {
        public override IAdventureEventResult Process(DeadCheckEvent adventureEvent, IAdventureContext context)
        {
            try
            {
                var target = context.DetermineTarget(adventureEvent.Target);
                // These defaults describe a living target, so when DetermineTarget yields null the
                // check passes as alive and continues with AliveEventId.
                var eventResult = new DeadCheckEventResult(adventureEvent)
                {
                    IsAlive = true,
                    DeadReason = string.Empty,
                    NextEventId = adventureEvent.AliveEventId
                };

                if (target != null)
                {
                    var deathData = target.DeadCheck();
                    eventResult.IsAlive = !deathData.IsDead;
                    eventResult.DeadReason = deathData.DeathReason;
                    // A dead target gives IsAlive false, the DeathReason text and DeadEventId as
                    // the next event.
                    eventResult.NextEventId = deathData.IsDead ? adventureEvent.DeadEventId : adventureEvent.AliveEventId;
                }

                adventureEvent.Reset();

                context.Log.Record(eventResult);
                return eventResult;
            }
            catch (Exception ex)
            {
                ErrorSignals.LogError.Dispatch(new ErrorLog(ex.Message, nameof(DeadCheckEventProcessor),
                    nameof(Process), ex));
                throw ex;
            }
        }
    }
}
