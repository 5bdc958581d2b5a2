/*
 * Abstract base for event results that also act as log entries with an id and a timestamp.
 */
using System;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;

namespace NortaTec.Adventures.Data.AdventureModels
{
    public abstract class AdventureEventResult<T> : IAdventureEventResult, IAdventureLogEntry
    {
        public int LogEntryId { get; set; }

        public DateTime TimeStamp { get; set; }

        public int EventId { get; set; }

        public int NextEventId { get; set; }

        public string NextRoomId { get; set; }

        public bool InputRequired { get; set; }

        protected AdventureEventResult()
        {
        }

        /// <summary>
        /// Copies the event's id and requires input when the event either requires it or has
        /// SkipNextInputRequired set. It stamps local time, sets NextEventId to Int32.MaxValue and
        /// sets NextRoomId to an empty string.
        /// </summary>
        protected AdventureEventResult(AdventureEvent adventureEvent)
        {
            EventId = adventureEvent.Id;
            InputRequired = adventureEvent.InputRequired || adventureEvent.SkipNextInputRequired;

            TimeStamp = DateTime.Now;

            NextEventId = Int32.MaxValue;
            NextRoomId = "";
        }
    }

}
