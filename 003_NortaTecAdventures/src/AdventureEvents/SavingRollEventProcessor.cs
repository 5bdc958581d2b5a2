/*
 * Resolves a saving roll in two passes through Process. The first pass, with no RollResults yet,
 * either requests user interaction or dispatches a system dice roll. That roll's callback stores
 * the results and asks the context to process the current event again, and the first pass returns
 * null. The second pass, with RollResults set, decides success and may clear the results to
 * re-roll. Otherwise it applies poison, awards AP, writes the roll total to an optional target and
 * returns a result routed to the success or fail event.
 */
using System;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using NortaTec.Adventures.Systems.AdventureEvents;
using NortaTec.Adventures.Signals;
using NortaTec.Core.ErrorHandling;
using NortaTec.Adventures.Data.AdventureEnums;

namespace NortaTec.Adventures.AdventureEvents
{
    public class SavingRollEventProcessor : AdventureEventProcessor<NortaTec.Adventures.Data.AdventureEvents.SavingRollEvent>
    {
        public override IAdventureEventResult Process(NortaTec.Adventures.Data.AdventureEvents.SavingRollEvent adventureEvent, IAdventureContext context)
        {
            try
            {
                // RollResults is the state that tells the two passes apart, so it must be null
                // while no roll has happened.
                return adventureEvent.RollResults == null ? PerformSavingRoll(adventureEvent, context) : BuildResults(adventureEvent, context);
            }
            catch (Exception e)
            {
                ErrorSignals.LogError.Dispatch(new ErrorLog(e.Message, "SavingRollEventProcessor", "Process", e));
                throw e;
            }
        }

        private IAdventureEventResult PerformSavingRoll(NortaTec.Adventures.Data.AdventureEvents.SavingRollEvent adventureEvent, IAdventureContext context)
        {
            if (adventureEvent.InputRequired)
            {
                AdventureSignals.RequestUserInteraction.Dispatch(context);
            }
            else
            {
                DiceSignals.SystemRoll.Dispatch(adventureEvent.RollConfiguration, (RollResults r) => RollComplete(r, adventureEvent, context), null);
            }
            // Null means no result yet; the outcome comes from a later call once RollResults is
            // set.
            return null;
        }

        private void RollComplete(RollResults rollResults, NortaTec.Adventures.Data.AdventureEvents.SavingRollEvent adventureEvent, IAdventureContext context)
        {
            // Storing the results before ProcessCurrentEvent makes the next Process call take the
            // BuildResults branch.
            adventureEvent.RollResults = rollResults;
            context.ProcessCurrentEvent();
        }

        private IAdventureEventResult BuildResults(NortaTec.Adventures.Data.AdventureEvents.SavingRollEvent adventureEvent, IAdventureContext context)
        {
            // Pairs with the RequestUserInteraction dispatched in the first pass.
            if (adventureEvent.InputRequired)
            {
                AdventureSignals.UserInteractionComplete.Dispatch(context);
            }

            var savingRoll = adventureEvent.ToHit;
            // Used only for re-rollable saves; a plain save compares the raw total with ToHit.
            var characterAttBonus = context.Character.GetAttributeValueOrZero(adventureEvent.Attribute);
            var success = false;

            if (!adventureEvent.IsReRoll)
            {
                success = adventureEvent.RollResults.TotalCount >= savingRoll;
            }
            else
            {
                // Example: with ToHit 10, a bonus of 3 and a total of 8, the save succeeds if 8
                // reaches MinimumNeeded, because 3 + 8 = 11.
                success = adventureEvent.RollResults.TotalCount >= SavingRollEvent.MinimumNeeded &&
                          (characterAttBonus + adventureEvent.RollResults.TotalCount) >= savingRoll;

                // A re-roll happens only when the total reached MinimumNeeded but fell short even
                // with the bonus, and the attempts so far are below the character's REROLL value.
                // That value is 0 when the attribute is absent.
                if (!success && adventureEvent.RollResults.TotalCount >= SavingRollEvent.MinimumNeeded && adventureEvent.ReRollAttempts < context.Character.GetAttributeValueOrZero("REROLL"))
                {
                    // Re-roll
                    adventureEvent.ReRollAttempts++;
                    // Clearing the results sends the next pass back into PerformSavingRoll, so
                    // this path returns null.
                    adventureEvent.RollResults = null;
                    return PerformSavingRoll(adventureEvent, context);
                }
            }


            // These steps read RollResults, so they run before Reset. Poison and AP apply whether
            // the save succeeded or failed.
            ApplySavingRollPoison(context);
            AssignSavingRollAPToPlayer(adventureEvent, context);
            AssignResultValue(adventureEvent, context);
            var result = new SavingRollResult(adventureEvent) { Success = success };
            result.NextEventId = success ? adventureEvent.SuccessEventId : adventureEvent.FailEventId;
            adventureEvent.Reset();
            context.Log.Record(result);
            return result;
        }

        private void ApplySavingRollPoison(IAdventureContext context)
        {
            // Costs one CON for each completed saving roll when the character is flagged SRPOISON
            // and not flagged IMMUNE.
            if (context.Character.IsAttributeFlagTrue("SRPOISON") && !context.Character.IsAttributeFlagTrue("IMMUNE"))
            {
                // POISON!
                context.Character.ModifyAttribute("CON", -1f);
            }
        }

        private void AssignResultValue(NortaTec.Adventures.Data.AdventureEvents.SavingRollEvent adventureEvent, IAdventureContext context)
        {
            if (!String.IsNullOrEmpty(adventureEvent.ResultTarget))
            {
                var target = context.DetermineTarget(adventureEvent.ResultTarget);
                if (target != null)
                {
                    // Stores the raw dice total, without the attribute bonus.
                    target.SetAttribute(adventureEvent.ResultAttribute, adventureEvent.RollResults.TotalCount);
                }
            }
        }

        private void AssignSavingRollAPToPlayer(NortaTec.Adventures.Data.AdventureEvents.SavingRollEvent adventureEvent, IAdventureContext context)
        {
            // Example: a level 2 event with a total of 7 adds 14 to the base AP.
            var reward = adventureEvent.Level * adventureEvent.RollResults.TotalCount;
            context.Character.ModifyBaseAttribute("AP", reward);
        }
    }
}
