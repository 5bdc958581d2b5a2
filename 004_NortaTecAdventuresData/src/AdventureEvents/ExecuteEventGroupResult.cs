/*
 * Result of running an event group. Both constructors leave NextEventId unset.
 */
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    public class ExecuteEventGroupResult : AdventureEventResult<ExecuteEventGroupEvent>
    {
        public ExecuteEventGroupResult()
        {
        }

        public ExecuteEventGroupResult(ExecuteEventGroupEvent adventureEvent) : base(adventureEvent)
        {
        }
    }
}
