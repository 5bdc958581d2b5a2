/*
 * Input-requiring event naming a room to go to. Clone copies RoomId and then calls CloneTo.
 */
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    public class GotoRoomEvent : InputRequiredAdventureEvent
    {
        public string RoomId { get; set; }
        public override AdventureEvent Clone()
        {
            GotoRoomEvent result = new GotoRoomEvent
            {
                RoomId = RoomId
            };

            CloneTo(result);

            return result;
        }

        public override void Reset()
        {
        }
    }
}
