/*
 * Removes items from a target object and reports how many were removed. The target and the items
 * both come from expressions, with the items evaluated against the target. A single item is
 * removed by ProcessSingleItem according to the event's Mode and Action, and a list goes to
 * ProcessMultipleItems. The amount is written to an optional result target and carried on the
 * result, then the event is Reset and the result logged. When the target cannot be found, the
 * amount stays 0 and is still written and reported.
 */
using System;
using System.Collections.Generic;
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
    public class UnAcquireItemsEventProcessor : AdventureEventProcessor<NortaTec.Adventures.Data.AdventureEvents.UnAcquireItemsEvent>
    {
        public override IAdventureEventResult Process(NortaTec.Adventures.Data.AdventureEvents.UnAcquireItemsEvent adventureEvent, IAdventureContext context)
        {
            try
            {
                var unacquiredAmount = 0;
                // There is no fallback to a named Target here; only TargetExp is used.
                var target = new AdventureExpression(adventureEvent.TargetExp).Evaluate(context) as AdventureObject;
                if (target == null)
                {
                    Console.WriteLine("Unable to find Target: " + adventureEvent.TargetExp);
                }
                else
                {
                    // The items expression is evaluated with the target passed in, and its result
                    // may be one object or a list.
                    var items = new AdventureExpression(adventureEvent.ItemsExp).EvaluateAgainstValue(target, context);
                    var singleItem = items as AdventureObject;
                    if (singleItem != null)
                    {
                        unacquiredAmount = ProcessSingleItem(target, singleItem, adventureEvent, context);
                    }
                    else
                    {
                        var multipleItems = items as IList<AdventureObject>;
                        if (multipleItems != null)
                        {
                            unacquiredAmount = ProcessMultipleItems(multipleItems, adventureEvent, context);
                        }
                        else
                        {
                            Console.WriteLine("Target is invalid Type: " + target.GetType());
                        }
                    }
                }

                // Runs on every path, so a failed lookup writes 0 to the result attribute.
                AssignResultValue(adventureEvent, unacquiredAmount, context);
                var result = new UnAcquireItemsResult(adventureEvent) { UnAcquiredAmount = unacquiredAmount };

                adventureEvent.Reset();
                context.Log.Record(result);
                return result;
            }
            catch (Exception e)
            {
                ErrorSignals.LogError.Dispatch(new ErrorLog(e.Message, "UnAcquireItemsEventProcessor", "Process", e));
                throw e;
            }
        }

        private int ProcessMultipleItems(IList<AdventureObject> items, NortaTec.Adventures.Data.AdventureEvents.UnAcquireItemsEvent adventureEvent, IAdventureContext context)
        {
            return 0;
        }

        private int ProcessSingleItem(AdventureObject target, AdventureObject singleItem, NortaTec.Adventures.Data.AdventureEvents.UnAcquireItemsEvent adventureEvent, IAdventureContext context)
        {
            // Stays 0 for an unknown Mode, so the action that follows removes nothing.
            var unacquiredAmount = 0f;
            // The held quantity is the cap in Quantity and Percent modes and the whole amount in
            // All mode.
            var currenTargetAmount = target.GetQuantityOfItem(singleItem.Name);
            switch (adventureEvent.Mode)
            {
                case UnAcquireMode.Quantity:
                    // Example: asking for 5 when 3 are held removes 3.
                    unacquiredAmount = Math.Min(adventureEvent.Quantity, currenTargetAmount);
                    break;
                case UnAcquireMode.All:
                    unacquiredAmount = currenTargetAmount;
                    break;
                case UnAcquireMode.Percent:
                    // Percent mode takes that share of the held amount, rounded down and capped
                    // like Quantity mode, so 50 of 3 removes 1.
                    unacquiredAmount = Math.Min(currenTargetAmount * adventureEvent.Quantity / 100, currenTargetAmount);
                    break;
                default:
                    Console.WriteLine("Invalid UnAquireMode: " + adventureEvent.Mode);
                    break;
            }

            switch (adventureEvent.Action)
            {
                case UnAcquireAction.Discard:
                    // The float amount is truncated to an int for removal.
                    target.RemoveItemQuantity(singleItem.Name, (int)unacquiredAmount);
                    break;
                case UnAcquireAction.DropInRoom:
                    // remove the item from the target
                    target.RemoveItemQuantity(singleItem.Name, (int)unacquiredAmount);

                    // note: explicitly copy to trigger item registration again
                    var newItem = singleItem.Clone();
                    // The dropped copy carries the removed amount as its QTY before it is added to
                    // the current room.
                    newItem.SetAttribute("QTY", unacquiredAmount);
                    context.CurrentRoom.AquireItems(new List<AdventureObject>() { newItem });
                    break;
                default:
                    Console.WriteLine("Invalid UnAcquireAction: " + adventureEvent.Action);
                    // Zeroing here reports nothing removed, because no removal takes place for an
                    // unknown action.
                    unacquiredAmount = 0;
                    break;
            }

            // The cast truncates toward zero, so a computed 1.5 is reported as 1.
            return (int)unacquiredAmount;
        }

        private void AssignResultValue(NortaTec.Adventures.Data.AdventureEvents.UnAcquireItemsEvent adventureEvent, int unacquiredAmount, IAdventureContext context)
        {
            // Writing the result is optional, and an empty ResultTargetExp skips it.
            if (!string.IsNullOrEmpty(adventureEvent.ResultTargetExp))
            {
                // A result target that is not an AdventureObject is skipped without a message.
                var target = new AdventureExpression(adventureEvent.ResultTargetExp).Evaluate(context) as AdventureObject;
                if (target != null)
                {
                    target.SetAttribute(adventureEvent.ResultAttribute, unacquiredAmount);
                }
            }
        }
    }
}
