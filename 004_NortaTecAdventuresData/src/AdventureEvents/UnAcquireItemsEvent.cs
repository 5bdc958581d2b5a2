using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    /// <summary>
    /// Takes items from a target, by quantity, all of them or a percentage, and discards them or
    /// drops them in the room. The amount taken can be stored on a result target.
    /// </summary>
    public class UnAcquireItemsEvent : AdventureEvent, INextEventId
    {
        public string TargetExp { get; set; }
        public string ItemsExp { get; set; }
        public UnAcquireMode Mode { get; set; }
        public UnAcquireAction Action { get; set; }
        public int Quantity { get; set; }
        public string ResultTargetExp { get; set; }
        public string ResultAttribute { get; set; }
        public int NextEventId { get; set; }

        public override AdventureEvent Clone()
        {
            UnAcquireItemsEvent result = new UnAcquireItemsEvent
            {
                TargetExp = TargetExp,
                ItemsExp = ItemsExp,
                Mode = Mode,
                Action = Action,
                Quantity = Quantity,
                ResultTargetExp = ResultTargetExp,
                ResultAttribute = ResultAttribute,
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
