/*
 * A modifier carries an amount, a mode and two keys; AdventureAttribute.ApplyModifiers applies it
 * to a value. Clone copies all four fields into a new instance.
 */
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.Extensions;

namespace NortaTec.Adventures.Data.AdventureModels
{
    public class AdventureModifier
    {
        public string BaseKey {get; set;}
        public string TargetKey { get; set; }
        public float Amount { get; set; }
        public ModifierMode Mode { get; set; }

        public AdventureModifier Clone()
        {
            return new AdventureModifier()
            {
                BaseKey = BaseKey,
                TargetKey = TargetKey,
                Amount = Amount,
                Mode = Mode,

            };
        }

    }
}
