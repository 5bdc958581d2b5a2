using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    /// <summary>
    /// Sets a tag on a target from a roll lookup table. The key is LookupKey, or the value of
    /// LookupKeyAttribute on LookupKeyTarget when that target is given.
    /// </summary>
    public class SetTagFromLookupEvent : AdventureEvent, INextEventId
    {
        public string Target { get; set; }
        public string Key { get; set; }
        public string Lookup { get; set; }
        public int LookupKey { get; set; }
        public string LookupKeyTarget { get; set; }
        public string LookupKeyAttribute { get; set; }
        public int NextEventId { get; set; }

        public override AdventureEvent Clone()
        {
            SetTagFromLookupEvent result = new SetTagFromLookupEvent
            {
                Target = Target,
                Key = Key,
                Lookup = Lookup,
                LookupKey = LookupKey,
                LookupKeyTarget = LookupKeyTarget,
                LookupKeyAttribute = LookupKeyAttribute,
                NextEventId = NextEventId
            };

            CloneTo(result);

            return result;
        }

        /// <summary>
        /// Holds no per-run state.
        /// </summary>
        public override void Reset()
        {
        }
    }
}
