/*
 * Converts a character's items into gold, silver and copper coin items. Each selected item's
 * value, "GPV" times "QTY", is split into whole coins, and the coin counts build up in three new
 * Item objects. Each converted item is removed, then every coin type with a positive count is
 * given to the character. With OnlyTreasure set, only items carrying "TREAS" are taken. The result
 * is recorded in the context log, and any exception is logged and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using NortaTec.Adventures.Systems.AdventureEvents;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using NortaTec.Core.ErrorHandling;

namespace NortaTec.Adventures.AdventureEvents
{
    public class CashOutItemsEventProcessor : AdventureEventProcessor<CashOutItemsEvent>
    {
        public override IAdventureEventResult Process(CashOutItemsEvent adventureEvent, IAdventureContext context)
        {
            var player = context.Character;

            try
            {
                // New coin items are made on each call, keyed by name. Their "QTY" starts at 0 and
                // grows as items are converted, and their "GPV" values of 1, 0.1 and 0.01 are the
                // gold worth of one coin.
                var converts = new Dictionary<string, AdventureObject>()
                {
                    { "Gold", new Item() { Name = "Gold"} },
                    { "Silver", new Item() { Name = "Silver"} },
                    { "Copper", new Item() { Name = "Copper"} }
                };

                converts["Gold"].SetAttribute("GPV", 1.0f);
                converts["Gold"].SetAttribute("COIN", 1);
                converts["Gold"].SetAttribute("QTY", 0);
                converts["Silver"].SetAttribute("GPV", 0.1f);
                converts["Silver"].SetAttribute("COIN", 1);
                converts["Silver"].SetAttribute("QTY", 0);
                converts["Copper"].SetAttribute("GPV", 0.01f);
                converts["Copper"].SetAttribute("COIN", 1);
                converts["Copper"].SetAttribute("QTY", 0);


                var items = adventureEvent.OnlyTreasure ? player.Items.FindAll(t => t.HasAttribute("TREAS")) : context.Character.Items.FindAll(t => true);

                if (items.Count > 0)
                {
                    foreach (var item in items)
                    {
                        float amount = 0;
                        // An item without "QTY" counts as one unit. An item without "GPV" stays
                        // worth 0 but is still removed below.
                        var qty = 1f;
                        if (item.HasAttribute("QTY"))
                        {
                            qty = item.Attributes["QTY"].Value;
                        }

                        if (item.HasAttribute("GPV"))
                        {
                            amount = item.Attributes["GPV"].Value * qty;
                        }

                        // Splits the value into coins: 2.57 gives gold 2, silver
                        // Truncate(0.57*10)=5 and copper Round((2.57-2-0.5)*100)=7. Copper is
                        // rounded, not truncated, so float error in the small remainder does not
                        // lose a coin.
                        var gold = (float)Math.Truncate(amount);
                        var silver = (float)Math.Truncate((amount - gold) * 10);
                        var copper = (float)Math.Round((amount - gold - silver / 10) * 100);

                        // Each coin type is checked on its own and added to its running count, so
                        // the coins from all items are summed before anything is handed over.
                        if (gold > 0)
                        {
                            var currentValue = converts["Gold"].GetAttributeValueOrZero("QTY");
                            converts["Gold"].SetAttribute("QTY", gold + currentValue);
                        }

                        if (silver > 0)
                        {
                            var currentValue = converts["Silver"].GetAttributeValueOrZero("QTY");
                            converts["Silver"].SetAttribute("QTY", silver + currentValue);
                        }

                        if (copper > 0)
                        {
                            var currentValue = converts["Copper"].GetAttributeValueOrZero("QTY");
                            converts["Copper"].SetAttribute("QTY", copper + currentValue);
                        }

                        player.RemoveItem(item);
                    }

                    // Only coin types that gained coins are acquired, so items worth nothing add
                    // no empty coin items.
                    player.AquireItems(converts.Values.Where(c => c.GetAttributeValueOrZero("QTY") > 0f).ToList());
                }

                var adventureEventResult = new CashOutItemsEventResult(adventureEvent);
                adventureEvent.Reset();

                context.Log.Record(adventureEventResult);
                return adventureEventResult;
            }
            catch (Exception ex)
            {
                ErrorSignals.LogError.Dispatch(new ErrorLog(ex.Message, nameof(CashOutItemsEventProcessor),
                    nameof(Process), ex));
                throw ex;
            }
        }
    }
}
