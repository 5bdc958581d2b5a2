/*
 * Resolves a dice roll event in two passes. On the first pass RollResults is null, so a roll is
 * requested through a dice signal and Process returns null. The callback stores the final roll and
 * asks the context to process the current event again. On the next pass RollResults is set, so the
 * total picks the next event and may be written to a target attribute, and then the result is
 * logged.
 */
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureLogs;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using NortaTec.Adventures.Data.AdventureModels.Interfaces.Logs;
using NortaTec.Adventures.Signals;
using NortaTec.Adventures.Systems.AdventureEvents;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using NortaTec.Core.ErrorHandling;


namespace NortaTec.Adventures.AdventureEvents
{
    public class DiceRollEventProcessor : AdventureEventProcessor<DiceRollEvent>
    {
        public override IAdventureEventResult Process(DiceRollEvent adventureEvent, IAdventureContext context)
        {
            try
            {
                // RollResults acts as the phase flag: null means no finished roll has arrived yet.
                return adventureEvent.RollResults == null ? PerformDiceRoll(adventureEvent, context) : BuildResults(adventureEvent, context);
            }
            catch (System.Exception e)
            {
                // Errors are reported through the error signal and then rethrown, so the caller
                // still sees the failure.
                ErrorSignals.LogError.Dispatch(new ErrorLog(e.Message, this.GetType().Name, "Process", e));
                throw e;
            }
        }


        private IAdventureEventResult PerformDiceRoll(DiceRollEvent adventureEvent, IAdventureContext context)
        {
            // InputRequired selects an interactive visual roll; otherwise the system rolls with no
            // user step. Both routes send the outcome to RollComplete. RollResults passed to the
            // visual roll is always null here, since this method runs only when it is null.
            if (adventureEvent.InputRequired)
            {
                DiceSignals.VisualRoll.Dispatch(adventureEvent.RollConfiguration, 
                    (r) => RollComplete(r, adventureEvent, context), adventureEvent.RollResults, null);
            }
            else
            {
                DiceSignals.SystemRoll.Dispatch(adventureEvent.RollConfiguration, (r) => RollComplete(r, adventureEvent, context), null);
            }

            // Null tells the caller that no result exists yet; the event finishes only after the
            // callback starts processing again.
            return null;
        }


        private void RollComplete(RollResults rollResults, DiceRollEvent adventureEvent, IAdventureContext context)
        {
            // Partial results may arrive before the roll ends. They are ignored so that
            // RollResults is set only once, with the final totals.
            if (rollResults.IsPartialResults)
            {
                return;
            }

            adventureEvent.RollResults = rollResults;
            // Must follow the assignment above, so that Process sees RollResults and takes the
            // BuildResults branch.
            context.ProcessCurrentEvent();
        }


        private IAdventureEventResult BuildResults(DiceRollEvent adventureEvent, IAdventureContext context)
        {
            var nextEventId = adventureEvent.NextEventId;

            // Criteria are checked in order and the first match wins; if none matches, the event's
            // own NextEventId stays. For example, if the first and third criteria both accept a
            // total of 7, the first one's NextEventId is used.
            foreach(var criteria in adventureEvent.Criteria)
            {
                if(criteria.MeetsCriteria(adventureEvent.RollResults.TotalCount))
                {
                    nextEventId = criteria.NextEventId;
                    break;
                }
            }

            // The total is stored only when both Target and Attribute are set and the target
            // resolves; otherwise the roll only chooses the next event.
            if(!string.IsNullOrEmpty(adventureEvent.Target) && !string.IsNullOrEmpty(adventureEvent.Attribute))
            {
                AdventureObject target = context.DetermineTarget(adventureEvent.Target);

                if(target != null)
                {
                    target.SetAttribute(adventureEvent.Attribute, adventureEvent.RollResults.TotalCount);
                }
            }

            // The result is built before Reset so it takes the event's values as they were during
            // this roll.
            var results = new DiceRollResult(adventureEvent) { NextEventId = nextEventId };

            adventureEvent.Reset();
            context.Log.Record(results);

            return results;
        }
    }
}
