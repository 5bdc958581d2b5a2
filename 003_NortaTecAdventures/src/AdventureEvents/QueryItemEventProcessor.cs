/*
 * Answers a yes/no item query on a target resolved by DetermineTarget, then routes to
 * SuccessEventId or FailEventId. With an ItemName, success means the target holds that item and,
 * if ItemAttribute is set, that the item has that attribute. Without an ItemName, success means
 * any held item has ItemAttribute. A missing target counts as failure. The event is Reset and the
 * result logged before returning.
 */
using System;
using System.Linq;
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
    public class QueryItemEventProcessor : AdventureEventProcessor<NortaTec.Adventures.Data.AdventureEvents.QueryItemEvent>
    {
        public override IAdventureEventResult Process(NortaTec.Adventures.Data.AdventureEvents.QueryItemEvent adventureEvent, IAdventureContext context)
        {
            try
            {
                var success = false;
                var target = context.DetermineTarget(adventureEvent.Target);
                if (target != null)
                {
                    // Lookup by name takes precedence, and ItemAttribute only narrows it.
                    if (!string.IsNullOrEmpty(adventureEvent.ItemName))
                    {
                        var item = target.GetItemOrNull(adventureEvent.ItemName);
                        // An item that is not held leaves success false, which routes to
                        // FailEventId.
                        if (item != null)
                        {
                            if (!string.IsNullOrEmpty(adventureEvent.ItemAttribute))
                            {
                                success = item.HasAttribute(adventureEvent.ItemAttribute);
                            }
                            else
                            {
                                // item exists, pass the query
                                success = true;
                            }
                        }

                    }
                    else if (target.Items != null)
                    {
                        // A null Items list leaves success false, and an empty list also yields
                        // false because Any finds nothing.
                        success = target.Items.Any(t => t.HasAttribute(adventureEvent.ItemAttribute));
                    }
                }
                else
                {
                    Console.WriteLine("Invalid Target: " + adventureEvent.Target);
                }

                // Example: a target holding a rope, queried with ItemName rope and no
                // ItemAttribute, takes SuccessEventId.
                var result = new QueryItemEventResult(adventureEvent) { NextEventId = success ? adventureEvent.SuccessEventId : adventureEvent.FailEventId };
                adventureEvent.Reset();
                context.Log.Record(result);
                return result;

            }
            catch (Exception e)
            {
                ErrorSignals.LogError.Dispatch(new ErrorLog(e.Message, "QueryItemEventProcessor", "Process", e));
                throw e;
            }
        }
    }
}
