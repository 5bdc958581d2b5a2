/*
 * Describes taking items from a source into a target, naming items by expression, name or key,
 * with a quantity and a copy flag. It also carries its own processing state across steps. Clone
 * copies every field, including that state, and then calls CloneTo. Reset only puts the state back
 * to NotStarted.
 */
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    public class AquireItemEvent : AdventureEvent, INextEventId
    {
        public string From { get; set; }
        public string Target { get; set; }
        public string TargetId { get; set; }
        public string ItemExp { get; set; }
        public string ItemName { get; set; }
        public string ItemNameTarget { get; set; }
        public string ItemNameKey { get; set; }
        public bool Copy { get; set; }
        public int NextEventId { get; set; }
        public int Quantity { get; set; }
        public AdventureEventState ProcessingingState { get; set; }

        /// <summary>
        /// New events start unprocessed and take one item unless Quantity is set otherwise.
        /// </summary>
        public AquireItemEvent()
        {
            ProcessingingState = AdventureEventState.NotStarted;
            Quantity = 1;
        }

        public override AdventureEvent Clone()
        {
            // ProcessingingState is copied as well, so cloning an event partway through keeps its
            // progress. Reset clears it.
            AquireItemEvent clone = new AquireItemEvent
            {
                From = From,
                Target = Target,
                TargetId = TargetId,
                ItemExp = ItemExp,
                ItemName = ItemName,
                ItemNameTarget = ItemNameTarget,
                ItemNameKey = ItemNameKey,
                Copy = Copy,
                NextEventId = NextEventId,
                Quantity = Quantity,
                ProcessingingState = ProcessingingState
            };

            CloneTo(clone);
            return clone;
        }

        public override void Reset()
        {
            ProcessingingState = AdventureEventState.NotStarted;
        }
    }
}
