/*
 * Runs one play-through of an adventure on clones of the adventure and character, tracking the
 * current room, its event group and a stack of nested child contexts. SetAdventureState must run
 * after construction. With an empty log it starts fresh; otherwise it replays the log to rebuild
 * rooms, the character and the event to resume at. Event processing, target resolution and
 * lookup-table queries go to the child contexts first and fall back to the current room and the
 * adventure's own data. Every room change passes through SetCurrentRoom, which applies death
 * redirects, revisit entry points and logging. Character signals are recorded into the log until
 * Dispose removes the listeners.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureLogs.Interfaces;
using NortaTec.Adventures.Data.AdventureLogs.LogEntries;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using NortaTec.Adventures.Data.AdventureSignals;
using NortaTec.Adventures.Signals;
using NortaTec.Adventures.Systems.AdventureEvents;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using NortaTec.Core.Extentions;

namespace NortaTec.Adventures.Systems.AdventureRunner
{
    /// <summary>
    /// One instance holds the state of one live run: CurrentRoom, Status and the child-context
    /// stack are changed in place by navigation and event processing.
    /// </summary>
    public class AdventureContext : IAdventureContext
    {
        #region Properties

        /// <summary>
        /// Adventure and Character are clones made in the constructor, and m_rooms points into the
        /// cloned adventure. CurrentRoom stays null until SetAdventureState enters a room.
        /// </summary>
        public UserProfile UserProfile { get; private set; }
        public Adventure Adventure { get; private set; }
        public Character Character { get; private set; }
        public Room CurrentRoom { get; private set; }

        /// <summary>
        /// Starts as InProgress. It is set to Dead by the death check in SetCurrentRoom, or copied
        /// from a CompleteAdventureResult just before the move that result requests.
        /// </summary>
        public CompleteAdventureStatus Status { get; set; }

        #region IAdventureEventContext Interface

        /// <summary>
        /// Raised through OnCurrentEventChanged, together with the CurrentEventChanged signal, when
        /// processing moves to a new event in the same room or a child event needs input; room
        /// changes do not raise it.
        /// </summary>
        public event EventHandler CurrentEventChanged;
        /// <summary>
        /// Resolves through the topmost child context when one is pushed, so callers see the nested
        /// event rather than the room's. Returns null when there is no child and no room has been
        /// entered yet.
        /// </summary>
        public AdventureEvent CurrentEvent
        {
            get
            {
                if (m_currentChildContext != null)
                {
                    return m_currentChildContext.CurrentEvent;
                }

                return CurrentRoom != null ? CurrentRoom.EventGroup.CurrentAdventureEvent : null;
            }
        }

        /// <summary>
        /// Same resolution order as CurrentEvent: the topmost child's group first, then the current
        /// room's group, else null.
        /// </summary>
        public IAdventureEventGroup EventGroup
        {
            get
            {
                if (m_currentChildContext != null)
                {
                    return m_currentChildContext.EventGroup;
                }

                return CurrentRoom != null ? CurrentRoom.EventGroup : null;
            }
        }

        /// <summary>
        /// Empty at construction. GetLookupTable checks it after the topmost child's tables and
        /// before Adventure.LookupTables.
        /// </summary>
        public Dictionary<string, IRollLookupTable> RollLookupTables { get; private set; }

        /// <summary>
        /// Holds getters rather than objects so that "room" yields whichever room is current when
        /// the getter is called. DetermineTarget consults it only after every child context's
        /// Targets.
        /// </summary>
        public IDictionary<string, Func<AdventureObject>> Targets { get; private set; }

        public IDictionary<string, ItemGeneratorDefinition> ItemGeneratorDefinitions { get; private set; }
        
        #endregion

        #endregion

        #region Private Variables

        /// <summary>
        /// Keyed by room id and taken straight from the cloned adventure, so replay and navigation
        /// change these Room objects in place.
        /// </summary>
        private IDictionary<string, Room> m_rooms;
        private readonly IAdventureEventSystem m_adventureEventSystem;
        /// <summary>
        /// Mirrors the top of m_childContextStack, or is null when the stack is empty. PushContext
        /// and PopContext keep the two in step.
        /// </summary>
        private IAdventureEventContext m_currentChildContext;
        private readonly Stack<IAdventureEventContext> m_childContextStack = new Stack<IAdventureEventContext>(); 
        
        #endregion

        #region Constructors

        /// <summary>
        /// Cloning keeps play and log replay from changing the caller's adventure and character;
        /// the log and the event system are kept as given. No room is entered here.
        /// </summary>
        public AdventureContext(Adventure adventure, Character character, IAdventureLog log, IAdventureEventSystem adventureEventSystem, UserProfile userProfile)
        {
            UserProfile = userProfile;
            Adventure = adventure.Clone();
            Character = character.CloneCharacter();
            Log = log;
            Status = CompleteAdventureStatus.InProgress;
            m_adventureEventSystem = adventureEventSystem;

            // Keys are lower case because DetermineTarget lowers its input before the lookup.
            Targets = new Dictionary<string, Func<AdventureObject>>
            {
                {"global", () => Adventure.Global},
                {"room", () => CurrentRoom},
                {"player", () => Character}
            };

            m_rooms = Adventure.Rooms;
            ItemGeneratorDefinitions = Adventure.ItemGeneratorDefinitions;
            RollLookupTables = new Dictionary<string, IRollLookupTable>();
        } 

        #endregion

        #region State Setup

        /// <summary>
        /// A non-empty log means a resumed run and is replayed. On that path the listeners are
        /// registered only after the character has been rebuilt, so any signals raised during the
        /// rebuild reach no log handler.
        /// </summary>
        public void SetAdventureState()
        {
            if (Log.Entries.Any())
            {
                ApplyAdventureLogToAdventure();
            }
            else
            {
                RegisterCharacterLogEvents();
                SetStartingRoom();
            }
        }

        /// <summary>
        /// Uses the StartRoomId tag when it names a known room. An unknown id is written to the
        /// console and, like a missing tag, falls back to the first room in the dictionary's
        /// enumeration order.
        /// </summary>
        private void SetStartingRoom()
        {
            string startRoomId;
            if (Adventure.Tags.TryGetValue("StartRoomId", out startRoomId))
            {
                if (m_rooms.ContainsKey(startRoomId))
                {
                    SetCurrentRoom(m_rooms[startRoomId]);
                }
                else
                {
                    Console.WriteLine("Invalid Starting Room Id: "+startRoomId);
                    SetCurrentRoom(m_rooms.Values.FirstOrDefault());
                }
            }
            else
            {
                SetCurrentRoom(m_rooms.Values.FirstOrDefault());
            }
        }

        /// <summary>
        /// Rebuilds state by replaying the log in order. Entries are matched by type: enter-room
        /// entries update the last room and event, and leave-room entries restore room state.
        /// Character entries reset the character snapshot, and later attribute, tag and item
        /// entries are applied to the most recent snapshot. Entries that come before any character
        /// entry are ignored.
        /// </summary>
        private void ApplyAdventureLogToAdventure()
        {
            CharacterLogEntry lastCharacter = null;
            EnterRoomLogEntry lastRoom = null;
            AcquireItemsResult acquiredItems = new AcquireItemsResult();
            // Tracks the event to resume at. Each enter-room entry resets it to that room's logged
            // CurrentEventId, and each later event result overwrites it, so the last result after
            // the last room entry wins.
            int? nextEventId = null;

            foreach (var entry in Log.Entries)
            {
                var enterRoomEntry = entry as EnterRoomLogEntry;
                if (enterRoomEntry != null)
                {
                    lastRoom = enterRoomEntry;
                    nextEventId = lastRoom.Room.CurrentEventId;
                    // Replays the global counters that SetCurrentRoom raises during live play.
                    // Every enter entry adds to VisitedRoomCount; only rooms whose logged VISITED
                    // attribute is absent or EpsilonZero add to VisitedRoomUniqueCount. Entering
                    // A, then B, then A again, where the second A snapshot carries VISITED 1, adds
                    // 3 and 2.
                    Adventure.Global.ModifyAttribute("VisitedRoomCount",1f);

                    AdventureAttribute visitedAttribute;
                    lastRoom.Room.Attributes.TryGetValue("VISITED", out visitedAttribute);
                    if (visitedAttribute == null || visitedAttribute.Value.EpsilonZero())
                    {
                        Adventure.Global.ModifyAttribute("VisitedRoomUniqueCount",1f);
                    }
                }
                else
                {
                    var leaveRoomEntry = entry as LeaveRoomLogEntry;
                    if (leaveRoomEntry != null)
                    {
                        // The live room's attributes, tags and items are overwritten with the
                        // snapshot taken when it was left, and its items are rebuilt from their
                        // logs.
                        ApplyLeaveRoomEntryToRoom(leaveRoomEntry);
                    }
                    else
                    {
                        var characterEntry = entry as CharacterLogEntry;
                        if (characterEntry != null)
                        {
                            // A character entry replaces the snapshot outright. Changes logged
                            // before it are dropped, and only later attribute, tag and item
                            // entries are layered onto this entry object.
                            lastCharacter = characterEntry;
                            lastCharacter.InitializeAttributes();
                            lastCharacter.InitializeBaseAttributes();
                        }
                        else
                        {
                            var attributeEntry = entry as CharacterAttributeUpdatedLogEntry;
                            if (attributeEntry != null && lastCharacter != null)
                            {
                                AdventureAttribute characterAttribute;
                                if (lastCharacter.Attributes.TryGetValue(attributeEntry.Attribute, out characterAttribute))
                                {
                                    // Non-permanent changes adjust only Attributes by summing
                                    // amounts, and a missing key is created with the amount as its
                                    // value. For example +3 on an absent key gives 3, and a later
                                    // -1 gives 2.
                                    characterAttribute.Value += attributeEntry.Amount;
                                }
                                else
                                {
                                    lastCharacter.Attributes.Add(attributeEntry.Attribute, new AdventureAttribute { Key = attributeEntry.Attribute, Value = attributeEntry.Amount });
                                }
                                characterAttribute = null;

                                // Permanent changes also go to BaseAttributes with the same
                                // add-or-create rule.
                                if (attributeEntry.IsPermanent)
                                {
                                    if (lastCharacter.BaseAttributes.TryGetValue(attributeEntry.Attribute, out characterAttribute))
                                    {
                                        characterAttribute.Value += attributeEntry.Amount;
                                    }
                                    else
                                    {
                                        lastCharacter.BaseAttributes.Add(attributeEntry.Attribute, new AdventureAttribute { Key = attributeEntry.Attribute, Value = attributeEntry.Amount });
                                    }
                                }
                            }
                            else
                            {
                                var tagEntry = entry as CharacterTagUpdatedLogEntry;
                                if (tagEntry != null && lastCharacter != null)
                                {
                                    // The indexer overwrites, so the last logged value for a key
                                    // wins.
                                    lastCharacter.Tags[tagEntry.Key] = tagEntry.Value;
                                }
                                else
                                {
                                    var itemsAquiredEntry = entry as CharacterAquiredItemsLogEntry;
                                    if (itemsAquiredEntry != null && lastCharacter != null)
                                    {
                                        // The item list may be null on the snapshot and is created
                                        // on first use.
                                        if (lastCharacter.Items == null)
                                        {
                                            lastCharacter.Items = new List<AdventureObjectLog>();
                                        }
                                        lastCharacter.Items.AddRange(itemsAquiredEntry.Items);
                                        foreach (var item in itemsAquiredEntry.Items)
                                        {
                                            acquiredItems.AddAcquiredItem(item.BuildAdventureObject());
                                        }
                                    }
                                    else
                                    {
                                        var characterDropped = entry as CharacterDroppedItemLogEntry;
                                        if (characterDropped != null && lastCharacter != null)
                                        {
                                            if (lastCharacter.Items != null)
                                            {
                                                // Removes only the first log with the same name that
                                                // lacks an EQUIPD attribute, so a drop never removes
                                                // an equipped copy. If nothing matches, the entry
                                                // has no effect.
                                                var log = lastCharacter.Items.FirstOrDefault(t => t.Name.Equals(characterDropped.Item.Name) && !t.Attributes.ContainsKey("EQUIPD"));
                                                if (log != null)
                                                {
                                                    lastCharacter.Items.Remove(log);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            var characterEquippedItemUpdated = entry as CharacterEquippedItemsUpdatedLogEntry;
                                            if (characterEquippedItemUpdated != null && lastCharacter != null)
                                            {
                                                if (lastCharacter.Items != null)
                                                {
                                                    // Replaces the first item with the same name by the
                                                    // logged item, which moves it to the end of the
                                                    // list. An item not already held is not added.
                                                    var log = lastCharacter.Items.FirstOrDefault(t => t.Name.Equals(characterEquippedItemUpdated.Item.Name));
                                                    if (log != null)
                                                    {
                                                        lastCharacter.Items.Remove(log);
                                                        lastCharacter.Items.Add(characterEquippedItemUpdated.Item);    
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // Any other entry that implements
                                                // IAdventureEventResult updates the resume event.
                                                var nextEvent = entry as IAdventureEventResult;
                                                if (nextEvent != null)
                                                {
                                                    nextEventId = nextEvent.NextEventId;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            if (lastCharacter != null)
            {
                // The rebuilt values are applied to Character and items are rebuilt from their
                // logs. Initialize runs only after all of them are in place, and ReInitialized is
                // dispatched last.
                Character.SetBaseAttributes(lastCharacter.BaseAttributes);

                Character.Attributes = lastCharacter.Attributes;
                Character.Tags = lastCharacter.Tags;
                if (lastCharacter.Items != null)
                {
                    Character.Items = lastCharacter.Items.Select(t => t.BuildAdventureObject()).ToList();
                }

                Character.Initialize();
                CharacterSignals.ReInitialized.Dispatch(Character);
            }

            RegisterCharacterLogEvents();

            if (lastRoom != null)
            {
                // The live room is taken from m_rooms by the logged id rather than from the
                // snapshot, so leave-room state already applied is kept. The indexer throws
                // KeyNotFoundException if the adventure has no room with that id.
                Room room = m_rooms[lastRoom.Room.RoomId];
                // Int32.MaxValue, Int32.MinValue and an id with no matching event are not used as
                // resume targets; the group's current event is then left as it is.
                if (nextEventId.HasValue && nextEventId.Value != Int32.MaxValue && nextEventId.Value != Int32.MinValue)
                {
                    var nextEvent = room.EventGroup.GetEvent(nextEventId.Value);
                    if (nextEvent != null)
                    {
                        room.EventGroup.CurrentAdventureEvent = nextEvent;
                    }
                }

                // Set directly rather than through SetCurrentRoom, so resuming records no new
                // enter entry, changes no counters and runs no death check.
                CurrentRoom = room;
                CurrentRoom.EventGroup.IsComplete = false;

                AdventureSignals.CurrentRoomChanged.Dispatch(this);
            }
            else
            {
                // With no enter-room entry in the log, the run starts at the first room, not at
                // the StartRoomId room.
                SetCurrentRoom(m_rooms.Values.FirstOrDefault());
            }
        }

        private void ApplyLeaveRoomEntryToRoom(LeaveRoomLogEntry leaveRoom)
        {
            // Throws KeyNotFoundException for a room id the adventure does not contain.
            Room room = m_rooms[leaveRoom.Room.RoomId];

            room.Attributes = leaveRoom.Room.Attributes;
            room.Tags = leaveRoom.Room.Tags;
            room.Items = leaveRoom.Room.Items.Select(t => t.BuildAdventureObject()).ToList();
        }

        #endregion

        #region Adventure Navigation

        /// <summary>
        /// The literal Complete1234 ends the adventure instead of naming a room. For an unknown id
        /// X with NotFoundRoomId N: if N equals X the run completes; if N exists the player goes
        /// there; if N is also unknown, the nested call sees N as both id and fallback and
        /// completes. At most three calls are made.
        /// </summary>
        public void MoveToRoom(string roomId)
        {
            if (roomId == "Complete1234")
            {
                AdventureCompleted();
            }
            else
            {
                Room newRoom;
                if (m_rooms.TryGetValue(roomId, out newRoom))
                {
                    SetCurrentRoom(newRoom);
                }
                else
                {
                    Console.WriteLine("Failed to find Room: "+roomId);
                    string notFoundRoom;
                    if (Adventure.Tags.TryGetValue("NotFoundRoomId", out notFoundRoom))
                    {
                        MoveToRoom(roomId == notFoundRoom ? "Complete1234" : notFoundRoom);
                    }
                    else
                    {
                        MoveToRoom("Complete1234");
                    }
                }
            }
        }

        /// <summary>
        /// Records a leave entry for the room being exited so its last state is in the log, then
        /// signals completion. CurrentRoom is left set.
        /// </summary>
        private void AdventureCompleted()
        {
            if (CurrentRoom != null)
            {
                Log.Record(new LeaveRoomLogEntry(CurrentRoom));
            }

            AdventureSignals.AdventureComplete.Dispatch(this);
        }

        #endregion

        #region Child Context

        /// <summary>
        /// Clears LastChildContextResult so a result from an earlier child is not read while the
        /// new one runs.
        /// </summary>
        public void PushContext(IAdventureEventContext childContext)
        {
            m_childContextStack.Push(childContext);
            LastChildContextResult = null;
            m_currentChildContext = childContext;
        }

        /// <summary>
        /// The result is stored even when the stack is empty, in which case null is returned. After
        /// a pop, the current child becomes the next one down, or null.
        /// </summary>
        public IAdventureEventContext PopContext(AdventureEventContextResult result)
        {
            IAdventureEventContext lastChildEventContext = null;
                LastChildContextResult = result;
                if (m_childContextStack.Count > 0)
                {
                    lastChildEventContext = m_childContextStack.Pop();
                    if (m_childContextStack.Count > 0)
                    {
                        m_currentChildContext = m_childContextStack.Peek();
                    }
                    else
                    {
                        m_currentChildContext = null;
                    }
                }
            return lastChildEventContext;
        } 

        /// <summary>
        /// Searches from most to least specific: only the topmost child's tables (not those lower
        /// in the stack), then this context's RollLookupTables, then Adventure.LookupTables.
        /// Returns null when none has the name.
        /// </summary>
        public IRollLookupTable GetLookupTable(string lookupName)
        {
            IRollLookupTable lookupTable;
            if (m_currentChildContext == null || !m_currentChildContext.RollLookupTables.TryGetValue(lookupName, out lookupTable))
            {
                if (!RollLookupTables.TryGetValue(lookupName, out lookupTable))
                {
                    Adventure.LookupTables.TryGetValue(lookupName, out lookupTable);
                }
            }

            return lookupTable;
        }


        // ReSharper disable once MemberCanBePrivate.Global
        // ReSharper disable once UnusedMember.Global
        public Room GetRoom(string roomId)
        {
            // Returns null for an unknown id instead of throwing like the indexer used in replay.
            Room room;
            m_rooms.TryGetValue(roomId, out room);
            return room;
        }

        /// <summary>
        /// Matching ignores case by lowering the input. A Stack&lt;T&gt; enumerates top first, so
        /// Reverse() visits the oldest child first, and the first child that defines the name wins.
        /// With A then B pushed and both defining "enemy", A's getter is used; only then are this
        /// context's own Targets checked.
        /// </summary>
        public AdventureObject DetermineTarget(string target)
        {
            if (String.IsNullOrEmpty(target))
            {
                return null;
            }

            var lowT = target.ToLower();

            foreach (var childContext in m_childContextStack.Reverse())//enuerate in reverse
            {
                Func<AdventureObject> getter;
                if (childContext.Targets.TryGetValue(lowT, out getter))
                {
                    return getter();
                }
            }
            
            Func<AdventureObject> getterRoot;
            if (Targets.TryGetValue(lowT, out getterRoot))
            {
                return getterRoot();
            }

            // An unknown name is written to the console and yields null rather than an exception.
            Console.WriteLine("Invalid Target: "+lowT);
            return null;
        }

        /// <summary>
        /// With a targetId, only the "room" target is supported, matched without regard to case and
        /// looked up by id in m_rooms. Any other target name gives null, and so does an unknown id.
        /// </summary>
        public AdventureObject DetermineTarget(string target, string targetId)
        {
            if (String.IsNullOrEmpty(targetId))
            {
                return DetermineTarget(target);
            }
            
            if (!target.Equals("room", StringComparison.InvariantCultureIgnoreCase))
            {
                return null;
            }

            Room room;
            m_rooms.TryGetValue(targetId, out room);
            return room;
        }
        #endregion

        #region IAdventureEventContext Interface

        #region Event Management
        /// <summary>
        /// Work goes to the topmost child context when one is pushed; otherwise the current room's
        /// event group is processed.
        /// </summary>
        public void ProcessCurrentEvent()
        {
            if (m_currentChildContext != null)
            {
                m_currentChildContext.ProcessCurrentEvent();
            }
            else
            {
                ProcessCurrentRoomEvent();
            }
        }

        private void ProcessCurrentRoomEvent()
        {
            // A null result means the group produced no transition. If processing pushed a child
            // context, its event is either announced when it needs input or run at once.
            IAdventureEventResult result = m_adventureEventSystem.ProcessGroup(CurrentRoom.EventGroup, this);

            if (result == null)
            {
                if (m_currentChildContext != null)
                {
                    if (m_currentChildContext.CurrentEvent.InputRequired)
                    {
                        OnCurrentEventChanged();
                        AdventureSignals.CurrentEventChanged.Dispatch(this);
                    }
                    else
                    {
                        m_currentChildContext.ProcessCurrentEvent();
                    }
                }
                
                return;
            }
            
            // A non-empty NextRoomId takes priority over any event id. A CompleteAdventureResult
            // passes its Status on first, and because SetCurrentRoom skips the death check when
            // Status is Complete, the move that follows is not turned into a death.
            if (result.NextRoomId != "")
            {
                if (result.GetType().Equals(typeof (CompleteAdventureResult)))
                {
                    Status = ((CompleteAdventureResult) result).Status;
                }
                MoveToRoom(result.NextRoomId);
            }
            else if (result.NextEventId == Int32.MaxValue - 1)
            {
                NortaTec.Core.ErrorHandling.ErrorSignals.Error.Dispatch( String.Format("Invalid Next Event Id:\nRoom ID: {0}\nRoom Name: {1}\nEvent Type:{2}", CurrentRoom.Id, CurrentRoom.Name, CurrentRoom.EventGroup.CurrentAdventureEvent.GetType().Name));
                AdventureSignals.AdventureAbandoned.Dispatch(this);
            }
            else
            {
                OnCurrentEventChanged();
                AdventureSignals.CurrentEventChanged.Dispatch(this);
            }
        }

        /// <summary>
        /// The old room is marked VISITED and its leave entry is logged before the switch, so a
        /// later visit and a replay both treat it as visited. Re-entering the same room skips both
        /// steps but still adds to VisitedRoomCount and records an enter entry.
        /// </summary>
        private void SetCurrentRoom(Room newRoom)
        {
            if (CurrentRoom != null && CurrentRoom != newRoom)
            {
                CurrentRoom.ModifyAttribute("VISITED", 1f);

                Log.Record(new LeaveRoomLogEntry(CurrentRoom));
            }

            // Unless the target room has IGNOREDEAD, a dead character (checked only while Status
            // is not Complete) sets Status to Dead and is redirected to the DefaultDeadRoomId
            // room. The check is not repeated for that room. With no such tag, or an unknown id,
            // the adventure completes and CurrentRoom remains the old room.
            if (!newRoom.HasAttribute("IGNOREDEAD"))
            {
                if (Status != CompleteAdventureStatus.Complete && Character.DeadCheck().IsDead)
                {
                    Status = CompleteAdventureStatus.Dead;

                    string roomId;
                    if (Adventure.Tags.TryGetValue("DefaultDeadRoomId", out roomId))
                    {
                        if (!m_rooms.TryGetValue(roomId, out newRoom))
                        {
                            AdventureCompleted();
                            return;
                        }
                    }
                    else
                    {
                        AdventureCompleted();
                        return;
                    }
                }
            }

            CurrentRoom = newRoom;
            // IsComplete is cleared so the room's event group runs again on every entry.
            CurrentRoom.EventGroup.IsComplete = false;
            Adventure.Global.ModifyAttribute("VisitedRoomCount", 1f);
            
            // On a revisit, play resumes at the event id held in REEID, truncated to int, where
            // zero or a negative value means 1. For example, REEID 4.7 resumes at event 4.
            if (CurrentRoom.HasAttribute("VISITED"))
            {
                int nextEventId = (int)CurrentRoom.GetAttributeValueOrZero("REEID");
                if (nextEventId <= 0) { nextEventId = 1; }

                var nextEvent = CurrentRoom.EventGroup.GetEvent(nextEventId);
                if (nextEvent != null)
                {
                    CurrentRoom.EventGroup.CurrentAdventureEvent = nextEvent;
                }
                else
                {
                    // When that event is missing, a CheaterRoomId tag moves the player to that
                    // room without changing its current event; an unknown id there abandons the
                    // run. With no tag, the room is kept with its current event unchanged. Both
                    // kept paths still log an enter entry.
                    Console.WriteLine("REEID for vistited room invalid: {0} / {1}", CurrentRoom.Id, nextEventId);

                    string cheaterRoomId;
                    Room room = new Room();
                    if (Adventure.Tags.TryGetValue("CheaterRoomId", out cheaterRoomId))
                    {
                        if (m_rooms.TryGetValue(cheaterRoomId, out room))
                        {
                            CurrentRoom = room;
                            CurrentRoom.EventGroup.IsComplete = false;
                        }
                        else
                        {
                            NortaTec.Core.ErrorHandling.ErrorSignals.Error.Dispatch(String.Format("REEID for vistited room invalid:\nRoom ID: {0}\nRoom Name: {1}\nREEID: {2}", CurrentRoom.Id, CurrentRoom.Name, nextEventId));
                            AdventureSignals.AdventureAbandoned.Dispatch(this);
                            return;
                        }
                    }
                }
            }
            else
            {
                // A first visit adds to VisitedRoomUniqueCount before the event check and always
                // starts at event 1. A room without event 1 abandons the run, and no enter entry
                // is logged for it.
                Adventure.Global.ModifyAttribute("VisitedRoomUniqueCount", 1f);
                var firstEvent = CurrentRoom.EventGroup.GetEvent(1);
                if (firstEvent != null)
                {
                    CurrentRoom.EventGroup.CurrentAdventureEvent = firstEvent;
                }
                else
                {
                    NortaTec.Core.ErrorHandling.ErrorSignals.Error.Dispatch(String.Format("Room does not have an Event with Id 1:\nRoom ID: {0}\nRoom Name: {1}", CurrentRoom.Id, CurrentRoom.Name));
                    AdventureSignals.AdventureAbandoned.Dispatch(this);
                    return;
                }
            }
            // Reached only on the kept paths. This entry's room snapshot is what replay reads for
            // the room id and CurrentEventId.
            Log.Record(new EnterRoomLogEntry(CurrentRoom));
            AdventureSignals.CurrentRoomChanged.Dispatch(this);
        }

        private void OnCurrentEventChanged()
        {
            // The handler is copied to a local before the null check and is invoked with null
            // event arguments.
            EventHandler handler = CurrentEventChanged;
            if (handler != null) { handler(this,null); }
        }

        #endregion

        #region Log Tracking

        /// <summary>
        /// Only unregisters the character signal listeners; the log and the rooms are left as they
        /// are.
        /// </summary>
        public void Dispose()
        {
            UnRegisterCharacterLogEvents();
        }

        /// <summary>
        /// Each character signal is turned into the matching log entry, which
        /// ApplyAdventureLogToAdventure later replays. UnRegisterCharacterLogEvents removes the
        /// same five handlers.
        /// </summary>
        private void RegisterCharacterLogEvents()
        {
            CharacterSignals.AttributeUpdated.AddListener(CharacterAttributeUpdated);
            CharacterSignals.TagUpdated.AddListener(CharacterTagUpdated);

            CharacterSignals.ItemsAquired.AddListener(CharacterItemsAquired);
            CharacterSignals.ItemDropped.AddListener(CharacterItemDropped);
            CharacterSignals.EquippedItemsUpdated.AddListener(CharacterEquippedItemsUpdates);
        }

        private void CharacterEquippedItemsUpdates(Character character, AdventureObject item)
        {
            Log.Record(new CharacterEquippedItemsUpdatedLogEntry(character,item));
        }

        private void CharacterItemDropped(Character character, AdventureObject item)
        {
            Log.Record(new CharacterDroppedItemLogEntry(character,item));
        }

        private void CharacterTagUpdated(Character character, string key, string value)
        {
            Log.Record(new CharacterTagUpdatedLogEntry(character,key,value));
        }

        private void CharacterItemsAquired(Character character, System.Collections.Generic.ICollection<AdventureObject> items)
        {
            Log.Record(new CharacterAquiredItemsLogEntry(character,items));
        }

        /// <summary>
        /// Only the attribute key and the change amount are logged, not the resulting value, which
        /// is why replay rebuilds values by summing amounts.
        /// </summary>
        private void CharacterAttributeUpdated(Character character, AdventureAttribute attribute, float amount, bool isPermanent)
        {
            Log.Record(new CharacterAttributeUpdatedLogEntry(character,attribute.Key,amount,isPermanent));
        }

        private void UnRegisterCharacterLogEvents()
        {
            CharacterSignals.AttributeUpdated.RemoveListener(CharacterAttributeUpdated);
            CharacterSignals.TagUpdated.RemoveListener(CharacterTagUpdated);

            CharacterSignals.ItemsAquired.RemoveListener(CharacterItemsAquired);
            CharacterSignals.ItemDropped.RemoveListener(CharacterItemDropped);
            CharacterSignals.EquippedItemsUpdated.RemoveListener(CharacterEquippedItemsUpdates);
        }

        #endregion

        #endregion

        /// <summary>
        /// Set once in the constructor. Replay reads it and all recording writes to it.
        /// </summary>
        public IAdventureLog Log { get; private set; }

        /// <summary>
        /// Null after PushContext; set by PopContext, even when there was nothing to pop.
        /// </summary>
        public IAdventureEventContextResult LastChildContextResult { get; private set; }
    }
}
