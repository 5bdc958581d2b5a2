/*
 * Branches on how much coin a target holds. The target comes from evaluating TargetExp, and its
 * coin items are valued as GPV times QTY and summed. If the single Criteria accepts that total,
 * its NextEventId replaces DefaultNextEventId. A missing target or missing criteria is traced and
 * the default is used. The items themselves are not changed.
 */
using System;
using System.Linq;
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using NortaTec.Adventures.Systems.AdventureEvents;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using NortaTec.Core.ErrorHandling;

namespace NortaTec.Adventures.AdventureEvents
{
    public class QueryCoinValueEventProcessor: AdventureEventProcessor<QueryCoinValueEvent>
    {
        public override IAdventureEventResult Process(QueryCoinValueEvent adventureEvent, IAdventureContext context)
        {
            try
            {
                var target = new AdventureExpression(adventureEvent.TargetExp).Evaluate(context) as Data.AdventureModels.AdventureObject;
                // Starting at the default means the null-target, null-criteria and no-match paths
                // all still have a next event.
                var nextEventId = adventureEvent.DefaultNextEventId;

                if (target != null)
                {
                    // For example, 3 gold (GPV 1, QTY 3) and 5 silver (GPV 0.1, QTY 5) total 3.5.
                    // Items without a COIN attribute are not counted.
                    var gp = target.Items.Where(t => t.HasAttribute("COIN")).Sum(t => t.GetAttributeValueOrZero("GPV") * t.GetAttributeValueOrZero("QTY"));

                    if (adventureEvent.Criteria != null)
                    {
                        if (adventureEvent.Criteria.MeetsCriteria(gp))
                        {
                            nextEventId = adventureEvent.Criteria.NextEventId;
                        }
                    }
                    else
                    {
                        System.Diagnostics.Trace.WriteLine("QueryCoinValueEvent.Criteria is NULL");  
                    }
                }
                else
                {
                    System.Diagnostics.Trace.WriteLine("QueryCoinValueEvent.Target not found: " + adventureEvent.TargetExp);  
                }

                var results = new QueryCoinValueEventResult(adventureEvent) { NextEventId = nextEventId };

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
