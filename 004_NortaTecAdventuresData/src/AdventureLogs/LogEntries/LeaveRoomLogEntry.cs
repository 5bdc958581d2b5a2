/*
 * Log entry for leaving a room that stores a RoomLog snapshot and the local time of creation.
 */
using System;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;

namespace NortaTec.Adventures.Data.AdventureLogs.LogEntries
{
    public class LeaveRoomLogEntry : IAdventureLogEntry
    {
        public int LogEntryId { get; set; }
        public RoomLog Room { get; set; }
        public DateTime TimeStamp { get; set; }

        public LeaveRoomLogEntry()
        {
        }

        public LeaveRoomLogEntry(Room room)
        {
            TimeStamp = DateTime.Now;
            Room = new RoomLog(room);
        }
    }
}
