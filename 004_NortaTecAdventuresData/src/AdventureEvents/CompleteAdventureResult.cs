/*
 * Result that ends the adventure, always sending play to one fixed room id and giving a status.
 */
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    public class CompleteAdventureResult : AdventureEventResult<CompleteAdventureEvent>
    {
        public CompleteAdventureStatus Status { get; set; }

        public CompleteAdventureResult()
        {
        }

        public CompleteAdventureResult(CompleteAdventureEvent adventureEvent) : base(adventureEvent)
        {
            NextRoomId = "Complete1234";
            // A status of 0 becomes Failed, and any other value passes through unchanged.
            Status = adventureEvent.Status == 0
                ? CompleteAdventureStatus.Failed
                : adventureEvent.Status;
        }
    }
}
