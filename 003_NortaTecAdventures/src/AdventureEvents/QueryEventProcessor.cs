/*
 * Routes a query event by a number. The target comes from evaluating TargetExp when it is set, or
 * else from DetermineTarget on Target. A float target is used as is, an AdventureObject
 * contributes the value of the named Attribute, and any other type falls back to 0. The criteria
 * are tried in order; the first that accepts the value sets the next event id, and otherwise
 * DefaultNextEventId is kept. The result is built, the event is Reset and the result is logged,
 * while failures go through ErrorSignals and are rethrown.
 */
using System;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using NortaTec.Adventures.Systems.AdventureEvents;
using NortaTec.Core.ErrorHandling;

namespace NortaTec.Adventures.AdventureEvents
{
    public class QueryEventProcessor : AdventureEventProcessor<NortaTec.Adventures.Data.AdventureEvents.QueryEvent>
    {
        public override IAdventureEventResult Process(NortaTec.Adventures.Data.AdventureEvents.QueryEvent adventureEvent, IAdventureContext context)
        {
            try
            {
                var target = string.IsNullOrEmpty(adventureEvent.TargetExp) ? context.DetermineTarget(adventureEvent.Target) :
                    new AdventureExpression(adventureEvent.TargetExp).Evaluate(context);
                var nextEventId = adventureEvent.DefaultNextEventId;

                if (target != null)
                {
                    // Stays 0 when the target is neither a float nor an AdventureObject, so the
                    // criteria are then checked against 0.
                    float targetValue = 0f;
                    if (target is float)
                    {
                        targetValue = (float)target;
                    }
                    else
                    {
                        var targetObject = target as AdventureObject;
                        if (targetObject != null)
                        {
                            // A missing attribute reads as 0 rather than failing.
                            targetValue = targetObject.GetAttributeValueOrZero(adventureEvent.Attribute);
                        }
                        else
                        {
                            Console.WriteLine("Target is not AdventureObject or Float: " + target.GetType());
                        }
                    }

                    // Order matters: when several criteria accept the value, the earliest one
                    // decides.
                    foreach (var criteria in adventureEvent.Criteria)
                    {
                        if (criteria.MeetsCriteria(targetValue))
                        {
                            nextEventId = criteria.NextEventId;
                            break;
                        }
                    }

                    // This compares ids rather than tracking a match, so a matching criterion that
                    // points at the default id also prints this.
                    if (nextEventId == adventureEvent.DefaultNextEventId)
                    {
                        Console.WriteLine("Target value of {0} for attribute {1} does not meet any criteria", targetValue, adventureEvent.Attribute);
                    }
                }
                else
                {
                    // A null target skips the criteria entirely, and the default next event is
                    // used.
                    Console.WriteLine("Query Event Target not found: " + adventureEvent.Target);
                }

                var result = new QueryEventResult(adventureEvent) { NextEventId = nextEventId };
                adventureEvent.Reset();
                context.Log.Record(result);
                return result;
            }
            catch (Exception e)
            {
                ErrorSignals.LogError.Dispatch(new ErrorLog(e.Message, "QueryEventProcessor", "Process", e));
                throw e;
            }
        }
    }
}
