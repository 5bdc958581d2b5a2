/*
 * Turns a recorded adventure log into narrated text using a bard script. Retell walks the log
 * entries with one shared index. At each room entry it hands off to ProcessCurrentRoom, which
 * advances that same index up to the matching leave entry. If the bard script has a room for that
 * room id, ProcessBardRoom runs the room's event group through the event system with this object
 * as context and appends any bard text. Events can ask Targets for the current room or the last
 * recorded character. Bard and AdventureLog must be set before Retell is called.
 */
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureLogs;
using NortaTec.Adventures.Data.AdventureLogs.Interfaces;
using NortaTec.Adventures.Data.AdventureLogs.LogEntries;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using NortaTec.Adventures.Systems.AdventureEvents;
using NortaTec.Adventures.Systems.AdventureRunner;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using NortaTec.Core.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace NortaTec.Adventures.Systems.BardsRetelling
{
    public class BardsRetellingContext : IAdventureContext
    {
        public event EventHandler CurrentEventChanged;

        public UserProfile UserProfile { get; }
        public Adventure Adventure { get; }
        public Character Character { get; }
        public Room CurrentRoom { get; }
        public IDictionary<string, ItemGeneratorDefinition> ItemGeneratorDefinitions { get; }
        /// <summary>
        /// The constructor gives Log a fresh BardsAdventureLog, which is separate from
        /// AdventureLog, the log being read.
        /// </summary>
        public IAdventureLog Log { get; private set; }
        public IAdventureEventContextResult LastChildContextResult { get; }
        public AdventureEvent CurrentEvent { get; }
        public IAdventureEventGroup EventGroup { get; }
        public IDictionary<string, Func<AdventureObject>> Targets { get; private set; }
        public Dictionary<string, IRollLookupTable> RollLookupTables { get; }
        public CompleteAdventureStatus Status { get; set; }

        public BardScript Bard { get; set; }
        public IAdventureLog AdventureLog { get; set; }

        private readonly IAdventureEventSystem m_adventureEventSystem;
        /// <summary>
        /// Shared read position in AdventureLog.Entries, advanced by both Retell and
        /// ProcessCurrentRoom and never reset, so a second Retell call reads nothing new and
        /// returns the same text.
        /// </summary>
        private int m_currentEntryIndex = 0;
        private StringBuilder m_retelling = new StringBuilder();
        /// <summary>
        /// Holds the entries between a room's enter and leave entries; it is cleared at the start
        /// of each room.
        /// </summary>
        private List<Object> m_currentRoomEntries = new List<Object>();

        private EnterRoomLogEntry m_enterCurrentRoom;
        private LeaveRoomLogEntry m_leaveCurrentRoom;
        private CharacterLogEntry m_characterLogEntry;

        public BardsRetellingContext()
        {
            m_adventureEventSystem = Provider.Get<IAdventureEventSystem>();
            Log = new BardsAdventureLog();

            // The lambdas read the fields when invoked, not when built: "room" uses the leave
            // entry of the room being processed, and "player" needs a CharacterLogEntry to have
            // been read earlier.
            Targets = new Dictionary<string, Func<AdventureObject>>
            {
                { "room", () => m_leaveCurrentRoom.Room.BuildAdventureObject() },
                { "player", () => m_characterLogEntry.BuildAdventureObject() },
            };
        }

        public string Retell()
        {
            // Entries inside a room are consumed by ProcessCurrentRoom, so this loop sees only
            // entries outside rooms; a CharacterLogEntry between an enter and a leave entry does
            // not update m_characterLogEntry.
            while (m_currentEntryIndex < AdventureLog.Entries.Count)
            {
                var entry = AdventureLog.Entries[m_currentEntryIndex++];

                if (entry is EnterRoomLogEntry)
                {
                    m_enterCurrentRoom = entry as EnterRoomLogEntry;
                    ProcessCurrentRoom();

                }
                else if (entry is CharacterLogEntry)
                {
                    m_characterLogEntry = entry as CharacterLogEntry;
                }
            }

            return m_retelling.ToString();
        }

        private void ProcessCurrentRoom()
        {
            m_currentRoomEntries.Clear();
            m_leaveCurrentRoom = null;
            
            // Stops at the first LeaveRoomLogEntry, which is not added to the room entries, or at
            // the end of the log.
            while (m_leaveCurrentRoom == null && m_currentEntryIndex < AdventureLog.Entries.Count)
            {
                var entry = AdventureLog.Entries[m_currentEntryIndex++];
                m_leaveCurrentRoom = entry as LeaveRoomLogEntry;
                if (m_leaveCurrentRoom == null)
                {
                    m_currentRoomEntries.Add(entry);
                }
            }

            // A room still open at the end of the log, or one with no matching bard room, adds no
            // text.
            if (m_leaveCurrentRoom != null)
            {
                if (Bard.BardRooms.TryGetValue(m_leaveCurrentRoom.Room.RoomId, out var bardRoom))
                {
                    ProcessBardRoom(bardRoom);
                }
            }
        }

        private void ProcessBardRoom(BardRoom bardRoom)
        {
            var eventResult = m_adventureEventSystem.ProcessGroup(bardRoom.EventGroup, this);
            if (eventResult is IBardEventResult bardEventResult)
            {
                m_retelling.AppendLine(bardEventResult.BardText);
            }

            // A positive NextEventId other than int.MaxValue reruns the whole event group for the
            // same room, so 3 repeats it while 0 or -1 stops; each pass may append more text.
            if (eventResult.NextEventId > 0 && eventResult.NextEventId != int.MaxValue && eventResult.NextEventId != int.MinValue)
            {
                ProcessBardRoom(bardRoom);
            }
        }

        #region Not Used
        /// <summary>
        /// Calling any of these members throws NotSupportedException, so event processing that
        /// reaches one of them fails with that exception.
        /// </summary>
        public void ProcessCurrentEvent()
        {
            throw new NotSupportedException();
        }

        public void PushContext(IAdventureEventContext childContext)
        {
            throw new NotSupportedException();
        }

        public void SetAdventureState()
        {
            throw new NotSupportedException();
        }
        public IAdventureEventContext PopContext(AdventureEventContextResult result)
        {
            throw new NotSupportedException();
        }

        public IRollLookupTable GetLookupTable(string name)
        {
            throw new NotSupportedException();
        }

        public AdventureObject DetermineTarget(string target)
        {
            // Lowercasing lets "Room" or "PLAYER" match the keys.
            string key = target.ToLower();
            if (Targets.TryGetValue(key, out Func<AdventureObject> func))
            {
                // Invoke the builder function to get the current object's representation
                return func.Invoke();
            }
            else
            {
                // An unknown target is written to the console and gives null rather than throwing.
                System.Console.WriteLine("Invalid Target: " + key);
                return null;
            }
        }

        public AdventureObject DetermineTarget(string target, string targetId)
        {
            throw new NotSupportedException();
        }

        public void Dispose() { }
        #endregion
    }
}
