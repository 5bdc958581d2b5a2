using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    /// <summary>
    /// The processor sets the next event from the event's NextEventId.
    /// </summary>
    public class ScriptEventResult : AdventureEventResult<ScriptEvent>
    {
        public ScriptEventResult()
        {
        }

        public ScriptEventResult(ScriptEvent adventureEvent) : base(adventureEvent)
        {
        }
    }
}
