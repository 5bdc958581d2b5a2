/*
 * Splits the player's coin wealth into shares. Every item with a COIN attribute is valued as GPV
 * times QTY, added to a total and removed from the player. The total is divided by the share
 * count, and the player gets one share back as new Gold, Silver and Copper items. DetermineAmount
 * supplies the share count, either as a fixed amount or as an attribute read from another target.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureLogs;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using NortaTec.Adventures.Systems.AdventureEvents;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using NortaTec.Core.ErrorHandling;

namespace NortaTec.Adventures.AdventureEvents
{
   public class DivideGoldEventProcessor : AdventureEventProcessor<DivideGoldEvent>
   {
      public override IAdventureEventResult Process(DivideGoldEvent adventureEvent, IAdventureContext context)
      {
         try
         {
            Character player = context.Character;
            // FindAll returns a new list, so the loop below iterates that copy while RemoveItem
            // changes the player's items.
            List<AdventureObject> coins = player.Items.FindAll(t => t.HasAttribute("COIN"));
            float amount = 0.0f;

            // With no coins, nothing is removed or added, but a result is still logged.
            if (coins.Count > 0)
            {
               foreach (AdventureObject coin in coins)
               {
                  amount += coin.GetAttributeValueOrZero("GPV") * coin.GetAttributeValueOrZero("QTY");
                  player.RemoveItem(coin);
               }

               // The +1 counts the player as one share. For example, an Amount of 2 divides the
               // total three ways.
               float divisor = DetermineAmount(adventureEvent, context) + 1;

               float splitGold = amount / divisor;

               Dictionary<string, AdventureObject> change = new Dictionary<string, AdventureObject>
               {
                  {"Gold", new Item{Name = "Gold"}},
                  {"Silver", new Item{Name = "Silver"}},
                  {"Copper", new Item{Name = "Copper"}},
               };
               change["Gold"].SetAttribute("GPV", 1.0f);
               change["Gold"].SetAttribute("COIN", 1.0f);
               change["Gold"].SetAttribute("QTY", 0.0f);

               change["Silver"].SetAttribute("GPV", 0.10f);
               change["Silver"].SetAttribute("COIN", 1.0f);
               change["Silver"].SetAttribute("QTY", 0.0f);

               change["Copper"].SetAttribute("GPV", 0.01f);
               change["Copper"].SetAttribute("COIN", 1.0f);
               change["Copper"].SetAttribute("QTY", 0.0f);

               // Worked example: a total of 10 gold divided by 3 gives 3.333. gp truncates this to
               // 3. sp truncates 3.33 to 3. cp rounds the remaining 0.333 silver to one decimal,
               // giving 0.3, and multiplies by 10 to get 3. Fractions of a copper are rounded to
               // the nearest copper, so a remainder of 0.96 silver gives 10 copper instead of
               // carrying into silver.
               float gp = (float)Math.Truncate(splitGold);
               float sp = (float)Math.Truncate((splitGold - gp) * 10);
               float cp = (float)(Math.Round((splitGold - gp) * 10 - sp, 1, MidpointRounding.AwayFromZero) * 10);

               if (gp > 0)
               {
                  float currentGP = change["Gold"].GetAttributeValueOrZero("QTY");
                  change["Gold"].SetAttribute("QTY", gp + currentGP);
               }

               if (sp > 0)
               {
                  float currentSP = change["Silver"].GetAttributeValueOrZero("QTY");
                  change["Silver"].SetAttribute("QTY", sp + currentSP);
               }

               if (cp > 0)
               {
                  float currentCP = change["Copper"].GetAttributeValueOrZero("QTY");
                  change["Copper"].SetAttribute("QTY", cp + currentCP);
               }

               // Only denominations with a positive quantity are handed over, so no zero-quantity
               // coin items are added.
               player.AquireItems(change.Values.Where(c => c.GetAttributeValueOrZero("QTY") > 0.0f).ToList());
            }

            var results = new DivideGoldEventResult(adventureEvent);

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

      /// <summary>
      /// Returns the share count. When AmountTarget is empty it returns the fixed Amount. Otherwise
      /// it reads AmountAttribute from the resolved target, which gives zero if the attribute is
      /// absent. If that target cannot be found, it prints a console message and falls back to
      /// Amount.
      /// </summary>
      private float DetermineAmount(DivideGoldEvent adventureEvent, IAdventureContext context)
      {
         if (string.IsNullOrEmpty(adventureEvent.AmountTarget))
         {
            return adventureEvent.Amount;
         }

         var amountTarget = context.DetermineTarget(adventureEvent.AmountTarget, adventureEvent.AmountTargetId);

         if (amountTarget != null)
         {
            return amountTarget.GetAttributeValueOrZero(adventureEvent.AmountAttribute);
         }

         Console.WriteLine("Invalid Target in Modify Attribute: " + adventureEvent.AmountTarget);

         return adventureEvent.Amount;
      }
   }
}
