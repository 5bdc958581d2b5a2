/*
 * Closes an adventure. On a Success status, the character's base attribute
 * "AdventureComplete.<adventure Id>" rises by 1. A CompleteAdventureResult is then created, the
 * event is reset, and the result is recorded in the context log and returned. Any exception is
 * logged and rethrown.
 */
using System;
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using NortaTec.Adventures.Systems.AdventureEvents;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using NortaTec.Core.ErrorHandling;

namespace NortaTec.Adventures.AdventureEvents
{
    public class CompleteAdventureEventProcessor : AdventureEventProcessor<CompleteAdventureEvent>
    {
        public override IAdventureEventResult Process(CompleteAdventureEvent adventureEvent, IAdventureContext context)
        {
            try
            {

                if (adventureEvent.Status == CompleteAdventureStatus.Success)
                {
                    // Each success adds 1, so the value counts completions; an adventure with Id
                    // "Crypt" raises "AdventureComplete.Crypt".
                    context.Character.ModifyBaseAttribute($"AdventureComplete.{context.Adventure.Id}", 1);
                }

                var adventureEventResult = new CompleteAdventureResult(adventureEvent);
                adventureEvent.Reset();

                context.Log.Record(adventureEventResult);
                return adventureEventResult;
            }
            catch (Exception ex)
            {
                ErrorSignals.LogError.Dispatch(new ErrorLog(ex.Message, nameof(CompleteAdventureEventProcessor),
                    nameof(Process), ex));
                throw ex;
            }
        }
    }
}
