/*
 * Authored data for an attribute change. Clone gives each run its own copy, and Reset has nothing
 * to clear because the event keeps no per-run state.
 */
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    /// <summary>
    /// Changes an attribute of a target by Amount, or by the amount read from another target's
    /// attribute, in the given Mode.
    /// </summary>
    public class ModifyAttributeEvent : AdventureEvent, INextEventId
    {
        public string Target { get; set; }
        public string TargetId { get; set; }
        public string TargetExp { get; set; }
        public string Attribute { get; set; }
        public float Amount { get; set; }
        /// <summary>
        /// AmountTarget, AmountTargetId and AmountAttribute name the attribute whose value is read
        /// in place of the fixed Amount.
        /// </summary>
        public string AmountTarget { get; set; }
        public string AmountTargetId { get; set; }
        public string AmountAttribute { get; set; }
        /// <summary>
        /// Attribute events use Add, Subtract, Percent, Set and Reset; the default is Add, the zero
        /// value.
        /// </summary>
        public ModifierMode Mode { get; set; }
        public bool IsPermanent { get; set; }
        public int NextEventId { get; set; }

        public override AdventureEvent Clone()
        {
            ModifyAttributeEvent result = new ModifyAttributeEvent
            {
                Target = Target,
                TargetId = TargetId,
                TargetExp = TargetExp,
                Attribute = Attribute,
                Amount = Amount,
                AmountTarget = AmountTarget,
                AmountTargetId = AmountTargetId,
                AmountAttribute = AmountAttribute,
                Mode = Mode,
                IsPermanent = IsPermanent,
                NextEventId = NextEventId
            };

            // Lets the base classes copy their own fields onto the copy after these properties are
            // set.
            CloneTo(result);

            return result;
        }

        public override void Reset()
        {
        }
    }
}
