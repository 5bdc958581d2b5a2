using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    /// <summary>
    /// Checks whether a target holds an item, by name or by attribute, and goes on to
    /// SuccessEventId or FailEventId.
    /// </summary>
    public class QueryItemEvent : AdventureEvent
    {
        public string Target { get; set; }
        public string ItemName { get; set; }
        public string ItemAttribute { get; set; }
        public int SuccessEventId { get; set; }
        public int FailEventId { get; set; }

        public override AdventureEvent Clone()
        {
            QueryItemEvent result = new QueryItemEvent
            {
                Target = Target,
                ItemName = ItemName,
                ItemAttribute = ItemAttribute,
                SuccessEventId = SuccessEventId,
                FailEventId = FailEventId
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
