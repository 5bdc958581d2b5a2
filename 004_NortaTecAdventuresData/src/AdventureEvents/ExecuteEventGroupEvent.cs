/*
 * Event that runs another event group on a target and then moves on to NextEventId. A runtime
 * ExecutionStarted flag, which is not serialized, records whether the group has been started.
 * Clone does not copy that flag, and Reset clears it.
 */
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using System.Runtime.Serialization;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    public class ExecuteEventGroupEvent : AdventureEvent, INextEventId
    {
        public string Target { get; set; }
        public string EventGroupId { get; set; }
        public int NextEventId { get; set; }

        [IgnoreDataMember]
        public bool ExecutionStarted { get; set; }

        /// <summary>
        /// The next id defaults to int.MaxValue and the group id defaults to empty rather than
        /// null.
        /// </summary>
        public ExecuteEventGroupEvent()
        {
            NextEventId = int.MaxValue;
            EventGroupId = string.Empty;
        }

        public override AdventureEvent Clone()
        {
            ExecuteEventGroupEvent clone = new ExecuteEventGroupEvent
            {
                Target = Target,
                EventGroupId = EventGroupId,
                NextEventId = NextEventId
            };

            CloneTo(clone);
            return clone;
        }

        public override void Reset()
        {
            ExecutionStarted = false;
        }
    }
}
