/*
 * Keeps one numeric attribute with its key and definition, and works out a modified value from a
 * list of modifiers without changing the stored Value.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureModels.Containers;

namespace NortaTec.Adventures.Data.AdventureModels
{
    public class AdventureAttribute
    {
        /// <summary>
        /// The definition and key are not serialized;
        /// AdventureObject.InitializeAttributesDefinitions sets them again from the dictionary key.
        /// </summary>
        [IgnoreDataMember]
        public AdventureAttributeDefinition AttributeDefinition { get; set; }

        [IgnoreDataMember]
        public string Key { get; set; }

        public float Value { get; set; }

        /// <summary>
        /// Modifiers are applied in list order and the result is rounded after each one, so order
        /// matters. Value 3 with Additive 0.5 then Multiply 2 gives 4, then 8. With Multiply first
        /// it gives 6, then 6.5, which Math.Round takes to even, giving 6. A null list throws.
        /// </summary>
        public float ApplyModifiers(List<AdventureModifier> modifiers)
        {
            var modifiedValue = Value;

            foreach (var modifier in modifiers)
            {
                switch (modifier.Mode)
                {
                    case ModifierMode.Multiply:
                        modifiedValue = modifiedValue * modifier.Amount;
                        break;
                    case ModifierMode.Additive:
                        modifiedValue = modifiedValue + modifier.Amount;
                        break;
                    case ModifierMode.Absolute:
                        modifiedValue = modifier.Amount;
                        break;
                }

                // Adventures work with whole numbers
                modifiedValue = (float)Math.Round(modifiedValue);
            }

            return modifiedValue;
        }

        /// <summary>
        /// The clone keeps the same definition instance as the original.
        /// </summary>
        public AdventureAttribute Clone()
        {
            return new AdventureAttribute
            {
                AttributeDefinition = AttributeDefinition,
                Key = Key,
                Value = Value
            };
        }

        public override string ToString()
        {
            return string.Format("{0} = {1}", Key, Value);
        }
    }
}
