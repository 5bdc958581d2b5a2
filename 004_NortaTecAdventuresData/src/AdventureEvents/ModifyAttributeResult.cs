using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    /// <summary>
    /// Whether the target was found and the amount applied; play goes on to the event's
    /// NextEventId.
    /// </summary>
    public class ModifyAttributeResult : AdventureEventResult<ModifyAttributeEvent>
    {
        public bool TargetFound { get; set; }
        public float Amount { get; set; }

        public ModifyAttributeResult()
        {
        }

        public ModifyAttributeResult(ModifyAttributeEvent adventureEvent) : base(adventureEvent)
        {
            NextEventId = adventureEvent.NextEventId;
        }
    }
}
