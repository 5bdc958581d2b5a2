/*
 * Result of a room change that sets NextRoomId from the event's RoomId.
 */
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    public class GotoRoomEventResult : AdventureEventResult<GotoRoomEvent>
    {
        public GotoRoomEventResult()
        {
        }

        public GotoRoomEventResult(GotoRoomEvent adventureEvent) : base(adventureEvent)
        {
            NextRoomId = adventureEvent.RoomId;
        }
    }
}
