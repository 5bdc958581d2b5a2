/*
 * Holds one attribute's editable value while attributes are upgraded, starting from the
 * character's value as a floor. Each step costs ten times the current value. Two callbacks
 * supplied by the owner decide whether that cost can be paid: the peek callback enables the
 * Increase command, and the other is called when a step is applied. Reset returns to the floor,
 * and Commit makes the current value the new floor.
 */
using System;
using NortaTec.Adventures.Data.AdventureModels;

namespace Assets.ViewModels.AdventureRunner
{
    public class AttributeModificationItemViewModel : IDisposable
    {
        readonly Character m_character;

        public AttributeModificationItemViewModel(Character character, AdventureAttribute attribute,
            Func<float, bool> CanUpgradeAttributeFunc, Func<float, bool> CanUpgradeAttributePeekFunc)
        {
            m_character = character;

            Key = attribute.Key;
            Value = attribute.Value;
            MinValue = Value;
            // For example, a value of 3 gives a cost of 30 for the step to 4.
            Cost = Value * 10;

            CanUpgradeAttribute = CanUpgradeAttributeFunc;
            CanUpgradeAttributePeek = CanUpgradeAttributePeekFunc;

            IncreaseCommand = new SimpleBind.EventBinding.Command("Increase", IncreaseAttribute, CanIncreaseAttribute);
            DecreaseCommand = new SimpleBind.EventBinding.Command("Decrease", DecreaseAttribute, CanDecreaseAttribute);
        }

        public AdventureObject Item { get; private set; }

        public string Key { get; private set; }

        public float Value { get; private set; }

        public float MinValue { get; private set; }

        public float Cost { get; private set; }

        public SimpleBind.EventBinding.Command IncreaseCommand { get; private set; }

        public SimpleBind.EventBinding.Command DecreaseCommand { get; private set; }

        public Func<float, bool> CanUpgradeAttribute { get; private set; }

        public Func<float, bool> CanUpgradeAttributePeek { get; private set; }

        public bool CanIncreaseAttribute()
        {
            return CanUpgradeAttributePeek(Cost);
        }

        public bool CanDecreaseAttribute()
        {
            return Value > MinValue;
        }

        private void IncreaseAttribute()
        {
            if (CanUpgradeAttribute(Cost))
            {
                ++Value;
                Cost = Value * 10;
            }
        }

        private void DecreaseAttribute()
        {
            // Passes 10 - Cost, the negative of what the last increase cost: at value 5 the cost
            // is 50 and the amount is -40, matching the 40 paid going from 4 to 5.
            if (Value >= MinValue && CanUpgradeAttribute(10 - Cost))
            {
                --Value;
                Cost = Value * 10;
            }
        }

        public void Reset()
        {
            Value = MinValue;
            Cost = Value * 10;
        }

        public void Commit()
        {
            // After Commit, Reset no longer undoes the earlier steps, and the committed value
            // becomes the lower limit for CanDecreaseAttribute.
            MinValue = Value;
        }

        public void Dispose()
        {

        }
    }
}
