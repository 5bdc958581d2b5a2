/*
 * Room snapshot that records the room id and the id of its current event.
 */
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Data.AdventureLogs.LogEntries
{
    public class RoomLog : AdventureObjectLog
    {
        public string RoomId { get; set; }
        public int CurrentEventId { get; set; }
        public RoomLog()
        {
        }

        public RoomLog(Room room) : base(room)
        {
            RoomId = room.Id;
            // The room must have an EventGroup with a non-null CurrentAdventureEvent, or this line
            // throws.
            CurrentEventId = room.EventGroup.CurrentAdventureEvent.Id;
        }
    }
}
