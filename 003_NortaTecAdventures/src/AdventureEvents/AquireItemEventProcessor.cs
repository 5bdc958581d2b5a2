/*
 * Moves or copies items into a resolved target as a small state machine driven by the event's
 * ProcessingingState. The first pass takes items in one of three ways: all items from a source,
 * the items matching a name, or a clone of an object produced by evaluating ItemExp. If every item
 * fits, the event completes at once. If the receiver is a Character and some items did not fit,
 * the state becomes ResolvingConflicts and ItemsDoNotFit is dispatched with a callback. That
 * callback sets the state to Resolved and asks the context to process the current event again, so
 * a later Process call goes to CompleteProcess.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using NortaTec.Adventures.Data.AdventureSignals;
using NortaTec.Adventures.Systems.AdventureEvents;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using NortaTec.Core.ErrorHandling;

namespace NortaTec.Adventures.AdventureEvents
{
    public class AquireItemEventProcessor : AdventureEventProcessor<AquireItemEvent>
    {
        public override IAdventureEventResult Process(AquireItemEvent adventureEvent, IAdventureContext context)
        {
            switch (adventureEvent.ProcessingingState)
            {
                case AdventureEventState.Unprocessed:
                {
                    return BeginProcessing(adventureEvent, context);
                }
                case AdventureEventState.Resolved:
                {
                    return CompleteProcess(adventureEvent, context);
                }
                case AdventureEventState.ResolvingConflicts:
                {
                    // Conflicts are still being resolved, so there is no result yet;
                    // ResolveProcess moves the state on.
                    return null;
                }
                default:
                {
                    Console.WriteLine("Unexpected adventure event state while processing acquire items event.");
                    return null;
                }
            }
        }

        private IAdventureEventResult BeginProcessing(AquireItemEvent adventureEvent, IAdventureContext context)
        {
            AcquireItemsResult itemsResult = null;

            // The receiving target is resolved using both Target and TargetId, unlike the From and
            // name lookups, which use only a name.
            var to = context.DetermineTarget(adventureEvent.Target, adventureEvent.TargetId);
            if (to != null)
            {
                if (string.IsNullOrEmpty(adventureEvent.ItemExp))
                {
                    var from = context.DetermineTarget(adventureEvent.From);
                    if (from != null)
                    {
                        var itemName = DetermineItemName(adventureEvent, context);
                        if (string.IsNullOrEmpty(itemName))
                        {
                            // A null or empty item name means every item held by the source is
                            // taken.
                            itemsResult = AquireAllItemsFromTarget(from, to, adventureEvent.Copy, adventureEvent.Quantity);
                        }
                        else
                        {
                            itemsResult = AquireNamedItemFromTarget(itemName, from, to, adventureEvent.Copy, adventureEvent.Quantity);
                        }
                    }
                    else
                    {
                        Console.WriteLine("Invalid From: " + adventureEvent.From);
                        ErrorSignals.LogError.Dispatch(
                            new ErrorLog(
                                "Invalid target",
                                "Invalid from: " + adventureEvent.From,
                                "BeginProcessing",
                                new InvalidOperationException("Invalid from: " + adventureEvent.From)));
                    }
                }
                else
                {
                    var expression = new AdventureExpression(adventureEvent.ItemExp);
                    var item = (expression.Evaluate(context)) as AdventureObject;
                    if (item != null)
                    {
                        // The evaluated object is cloned, so only the copy is changed. QTY is set
                        // to Quantity even when Quantity is 0, unlike the other two paths.
                        var copy = item.Clone();
                        copy.SetAttribute("QTY", adventureEvent.Quantity);
                        itemsResult = to.AquireItems(new List<AdventureObject>() { copy });
                    }
                    else
                    {
                        var message = "Unable To Evaluate to Item: " + adventureEvent.ItemExp;
                        Console.WriteLine(message);
                        ErrorSignals.LogError.Dispatch(
                            new ErrorLog(
                                "Invalid target",
                                message,
                                "BeginProcessing",
                                new InvalidOperationException(message)));
                    }
                }
            }
            else
            {
                var message = "Invalid Target: " + adventureEvent.Target;
                Console.WriteLine(message);
                ErrorSignals.LogError.Dispatch(
                    new ErrorLog(
                        "Invalid target",
                        message,
                        "BeginProcessing",
                        new InvalidOperationException(message)));
            }

            // A null itemsResult, meaning an earlier lookup failed, never completes here.
            if (itemsResult != null && !itemsResult.NotAcquiredItems.Any())
            {
                return CompleteProcess(adventureEvent, context);
            }

            // Any case that did not complete reaches this point; non-Character receivers simply
            // return null and leave the state unchanged.
            var player = to as Character;
            if (player != null)
            {
                // The state is set before dispatching. If the callback ran synchronously and set
                // Resolved, assigning the state afterwards would overwrite it.
                adventureEvent.ProcessingingState = AdventureEventState.ResolvingConflicts;
                CharacterSignals.ItemsDoNotFit.Dispatch(player, itemsResult,
                    (result) =>
                    {
                        ResolveProcess(adventureEvent, context, result);
                    });
            }

            return null;
        }


        private IAdventureEventResult CompleteProcess(AquireItemEvent adventureEvent, IAdventureContext context)
        {
            var state = new AquireItemEventResult(adventureEvent);
            adventureEvent.Reset();
            context.Log.Record(state);
            return state;
        }

        /// <summary>
        /// Only the state change and the re-run are done here; the re-run lands in the Resolved
        /// branch of Process.
        /// </summary>
        private void ResolveProcess(AquireItemEvent acquireItemEvent, IAdventureContext context, AcquireItemsResult acquiredItemsResult)
        {
            acquireItemEvent.ProcessingingState = AdventureEventState.Resolved;
            context.ProcessCurrentEvent();
        }

        /// <summary>
        /// Names are matched ignoring case. Without copy, the matched originals are removed from
        /// the source and handed over as they are. A non-zero quantity multiplies each item's QTY,
        /// with a floor of 1: QTY 3 and quantity 2 give 6, while a missing or zero QTY with
        /// quantity 2 gives 2. A quantity of 0 leaves QTY untouched.
        /// </summary>
        private AcquireItemsResult AquireNamedItemFromTarget(string itemName, AdventureObject from, AdventureObject target, bool copy, int quantity)
        {
            var items = from.Items.FindAll((t) => t.Name.Equals(itemName, StringComparison.InvariantCultureIgnoreCase));

            if (copy)
            {
                items = items.Select(t => t.Clone()).ToList();
            }
            else
            {
                from.RemoveItems(items);
            }

            if (quantity != 0)
            {
                foreach (var item in items)
                {
                    var targetQuantity = Math.Max(item.GetAttributeValueOrZero("QTY"), 1.0f);
                    item.SetAttribute("QTY", quantity * targetQuantity);
                }
            }

            return target.AquireItems(items);
        }

        private static AcquireItemsResult AquireAllItemsFromTarget(AdventureObject from, AdventureObject target, bool copy, int quantity)
        {
            // ToList takes a separate list of the source's items before any removal.
            var items = from.Items.ToList();
            if (copy)
            {
                items = items.Select(t => t.Clone()).ToList();
            }
            else
            {
                from.RemoveItems(items);
            }

            // Unlike the named path, QTY is overwritten rather than multiplied: quantity 2 sets
            // every item's QTY to 2.
            if (quantity != 0)
            {
                foreach (var item in items)
                {
                    item.SetAttribute("QTY", quantity);
                }
            }

            return target.AquireItems(items);
        }

        /// <summary>
        /// An explicit ItemName wins; otherwise the name is the ItemNameKey tag on ItemNameTarget.
        /// If that target does not resolve, null is returned, which BeginProcessing treats as "take
        /// all items".
        /// </summary>
        private string DetermineItemName(AquireItemEvent adventureEvent, IAdventureContext context)
        {
            if (!string.IsNullOrEmpty(adventureEvent.ItemName))
            {
                return adventureEvent.ItemName;
            }

            if (!string.IsNullOrEmpty(adventureEvent.ItemNameTarget))
            {
                var target = context.DetermineTarget(adventureEvent.ItemNameTarget);
                if (target != null)
                {
                    return target.GetTagOrNull(adventureEvent.ItemNameKey);
                }
            }

            return null;
        }
    }
}
