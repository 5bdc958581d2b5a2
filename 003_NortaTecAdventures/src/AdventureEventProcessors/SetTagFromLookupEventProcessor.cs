/*
 * Sets a string tag on a resolved target from a value held in a named lookup table. The integer
 * key comes either from an attribute of a second target or from the event's own fixed key. A
 * missing target, table or key only writes a console message, and a result is still built, the
 * event reset and the result recorded. Exceptions are dispatched to the error log signal and then
 * rethrown.
 */
using System;
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using NortaTec.Adventures.Systems.AdventureEvents;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using NortaTec.Core.ErrorHandling;

namespace NortaTec.Adventures.AdventureEventProcessors
{
    public class SetTagFromLookupEventProcessor : AdventureEventProcessor<SetTagFromLookupEvent>
    {
        public override IAdventureEventResult Process(SetTagFromLookupEvent adventureEvent, IAdventureContext context)
        {
            try
            {
                var objectToModify = context.DetermineTarget(adventureEvent.Target);

                if (objectToModify != null)
                {
                    var rollLookupTable = context.GetLookupTable(adventureEvent.Lookup);

                    if (rollLookupTable != null)
                    {
                        int lookupKey = DetermineLookupKey(adventureEvent, context);

                        object value;
                        // The stored object is converted with ToString, so any table value type
                        // ends up as text in the tag.
                        if (rollLookupTable.TryGetValue(lookupKey, out value))
                        {
                            objectToModify.SetTag(adventureEvent.Key, value.ToString());
                        }
                        else
                        {
                            Console.WriteLine("Lookup Key not found: " + lookupKey);
                        }
                    }
                    else
                    {
                        Console.WriteLine("Invalid Lookup: " + adventureEvent.Lookup);
                    }
                }
                else
                {
                    Console.WriteLine("Invalid Target: " + adventureEvent.Target);
                }

                // The result is constructed before the event is reset, and it is recorded in the
                // context log whether or not the tag was set.
                var state = new SetTagFromLookupEventResult(adventureEvent);
                adventureEvent.Reset();
                context.Log.Record(state);
                return state;
            }
            catch (Exception ex)
            {
                ErrorSignals.LogError.Dispatch(
                    new ErrorLog(
                        ex.Message,
                        "SetTagFromLookupEventProcessor",
                        "Process",
                        ex));

                throw ex;
            }
        }

        /// <summary>
        /// The key comes from LookupKeyAttribute on LookupKeyTarget when that target name is
        /// non-empty and resolves; the (int) cast drops any fraction, so 2.9 gives 2. If the name
        /// is empty, or the target does not resolve, the fixed LookupKey is used instead.
        /// </summary>
        private int DetermineLookupKey(SetTagFromLookupEvent adventureFromLookupEvent, IAdventureContext context)
        {
            if (!string.IsNullOrEmpty(adventureFromLookupEvent.LookupKeyTarget))
            {
                var target = context.DetermineTarget(adventureFromLookupEvent.LookupKeyTarget);
                if (target != null)
                {
                    return
                        (int)
                            target.GetAttributeValueOrZero(adventureFromLookupEvent.LookupKeyAttribute);
                }

                Console.WriteLine("Invalid LookupKey Target: " + adventureFromLookupEvent.LookupKeyTarget);
            }
            return adventureFromLookupEvent.LookupKey;
        }
    }
}
