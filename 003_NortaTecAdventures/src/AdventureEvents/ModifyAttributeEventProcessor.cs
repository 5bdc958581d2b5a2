/*
 * Changes one attribute on a resolved target by an amount, in one of several modes. The target
 * comes from the TargetExp expression when that is set, otherwise from Target and TargetId. The
 * amount is either a fixed value or an attribute read from another target. Permanent changes go to
 * a Character's base attributes, and the rest use the object's normal attribute methods. The
 * result records whether a target was found and which amount was used.
 */
using System;
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureLogs;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using NortaTec.Adventures.Systems.AdventureEvents;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using NortaTec.Core.ErrorHandling;

namespace NortaTec.Adventures.AdventureEvents
{
   public class ModifyAttributeEventProcessor : AdventureEventProcessor<ModifyAttributeEvent>
   {
      public override IAdventureEventResult Process(ModifyAttributeEvent adventureEvent, IAdventureContext context)
      {
         try
         {
            var amount = 0.0f;
            // An expression value that is not an AdventureObject becomes null through the as cast
            // and is treated as no target.
            var target = string.IsNullOrEmpty(adventureEvent.TargetExp) 
               ? context.DetermineTarget(adventureEvent.Target, adventureEvent.TargetId) 
               : new AdventureExpression(adventureEvent.TargetExp).Evaluate(context) as AdventureObject;

            // The amount is resolved only when a target exists, so a missing target records Amount
            // as 0.
            if (target != null)
            {
               amount = DetermineAmount(adventureEvent, context);

               if (adventureEvent.IsPermanent)
               {
                  ModifyPermanentAttribute(target, amount, adventureEvent.Attribute, adventureEvent.Mode);
               }
               else
               {
                  ModifyAttribute(target, amount, adventureEvent.Attribute, adventureEvent.Mode);
               }
            }

            var results = new ModifyAttributeResult(adventureEvent) {TargetFound = target != null, Amount = amount};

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

      private void ModifyAttribute(AdventureObject target, float amount, string attribute, ModifierMode mode)
      {
         // Subtract negates the amount and reuses ModifyAttribute. A mode with no case here
         // changes nothing.
         switch (mode)
         {
            case ModifierMode.Add:
               target.ModifyAttribute(attribute, amount);
               break;
            case ModifierMode.Subtract:
               target.ModifyAttribute(attribute, -amount);
               break;
            // Percent multiplies rather than adds. A current value of 15 with amount 0.5 gives
            // 7.5, which rounds away from zero to 8. An amount of 1.1 raises the value by ten
            // percent.
            case ModifierMode.Percent:
               var currentAmount = target.GetAttributeValueOrZero(attribute);
               var newAmount = currentAmount*amount;

               newAmount = (float) Math.Round(newAmount, 0, MidpointRounding.AwayFromZero);
               target.SetAttribute(attribute, newAmount);
               break;
            case ModifierMode.Set:
               target.SetAttribute(attribute, amount);
               break;
            case ModifierMode.Reset:
               target.ResetAttribute(attribute);
               break;
         }
      }

      private void ModifyPermanentAttribute(AdventureObject target, float amount, string attribute, ModifierMode mode)
      {
         // Only Character has base attributes; any other target type prints a console message and
         // is left unchanged.
         var character = target as Character;

         if (character != null)
         {
            // There is no Reset case here; Reset and any other unlisted mode leave the base
            // attribute as it is.
            switch (mode)
            {
               case ModifierMode.Add:
                  character.ModifyBaseAttribute(attribute, amount);
                  break;
               case ModifierMode.Subtract:
                  character.ModifyBaseAttribute(attribute, -amount);
                  break;
               case ModifierMode.Percent:
                  // Unlike the non-permanent path, the product is stored without rounding, so 15
                  // times 0.5 stays 7.5.
                  var currentAmount = character.GetBaseAttributeValueOrZero(attribute);
                  var newAmount = currentAmount*amount;

                  character.SetBaseAttribute(attribute, newAmount);
                  break;
               case ModifierMode.Set:
                  character.SetBaseAttribute(attribute, amount);
                  break;
            }
         }
         else
         {
            Console.WriteLine("Target must be of type Character not: " + target.GetType());
         }

      }

      /// <summary>
      /// Works the same way as the share lookup in gold division. It returns the fixed Amount when
      /// AmountTarget is empty, and otherwise AmountAttribute from the resolved target, or zero if
      /// that attribute is absent. If the target is missing, it prints a console message and falls
      /// back to Amount.
      /// </summary>
      private float DetermineAmount(ModifyAttributeEvent adventureEvent, IAdventureContext context)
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
