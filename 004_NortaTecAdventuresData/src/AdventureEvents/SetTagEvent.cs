/*
 * Authored data for a tag write. Clone copies every property declared here, then the base fields
 * through CloneTo, and Reset clears nothing because the event keeps no per-run state.
 */
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    /// <summary>
    /// Sets a tag on a target to Value, or to the value of ValueExp.
    /// </summary>
    public class SetTagEvent : AdventureEvent, INextEventId
    {
        public string Target { get; set; }
        public string TargetExp { get; set; }
        public string Key { get; set; }
        public string Value { get; set; }
        /// <summary>
        /// An expression whose value is written in place of the literal Value.
        /// </summary>
        public string ValueExp { get; set; }
        public int NextEventId { get; set; }

        public override AdventureEvent Clone()
        {
            SetTagEvent result = new SetTagEvent
            {
                Target = Target,
                TargetExp = TargetExp,
                Key = Key,
                Value = Value,
                ValueExp = ValueExp,
                NextEventId = NextEventId
            };

            CloneTo(result);

            return result;
        }

        public override void Reset()
        {
        }
    }
}
