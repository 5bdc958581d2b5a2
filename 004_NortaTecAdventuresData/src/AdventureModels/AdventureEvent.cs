/*
 * Abstract base for adventure events. Subclasses must supply Clone and Reset, and they can extend
 * CloneTo to copy their own fields.
 */
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using System.Runtime.Serialization;

namespace NortaTec.Adventures.Data.AdventureModels
{
    public abstract class AdventureEvent
    {
        /// <summary>
        /// The group, the skip flag and the state exist only at run time and are not serialized.
        /// CloneTo copies only Id and InputRequired, so a clone starts without them.
        /// </summary>
        [IgnoreDataMember]
        public IAdventureEventGroup EventGroup { get; set; }
        [IgnoreDataMember]
        public bool SkipNextInputRequired { get; set; }
        [IgnoreDataMember]
        public AdventureEventState State { get; set; }
        public int Id { get; set; }
        public bool InputRequired { get; set; }

        protected AdventureEvent()
        {
            
        }

        public abstract AdventureEvent Clone();

        protected virtual void CloneTo(AdventureEvent other)
        {
            other.Id = Id;
            other.InputRequired = InputRequired;
        }

        /// <summary>
        /// Reset an events internal state to be replayed if it has been entered
        /// and not completed
        /// </summary>
        public abstract void Reset();
    }
}
