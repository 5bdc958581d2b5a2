/*
 * Holds an adventure's events and keeps the serialized Events list in step with a dictionary keyed
 * by id. Initialize rebuilds the dictionary from Events and makes the event with id 1 current, so
 * it must run after Events has been filled. The list constructor calls it directly. Every add goes
 * through AddEventInternal, which gives an id to an unnumbered event, rejects duplicate ids, links
 * the event back to this group and moves NextAvailableEventId past the highest id seen.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using NortaTec.Core.Signals;

namespace NortaTec.Adventures.Data.AdventureModels
{
    public class AdventureEventGroup : IAdventureEventGroup
    {
        /// <summary>
        /// Lookup by event Id; NumberOfEvents and GetEvent read from here rather than from Events.
        /// </summary>
        private Dictionary<int, AdventureEvent> m_eventsById = new Dictionary<int, AdventureEvent>();

        private readonly List<IAdventureEventResult> m_eventResults = new List<IAdventureEventResult>();

        [IgnoreDataMember]
        public string Name { get; set; }

        public List<AdventureEvent> Events { get; set; }

        [IgnoreDataMember]
        public AdventureEvent CurrentAdventureEvent { get; set; }

        [IgnoreDataMember]
        public int NumberOfEvents { get { return m_eventsById.Count; } }

        [IgnoreDataMember]
        public bool IsComplete { get; set; }

        [IgnoreDataMember]
        public int NextAvailableEventId { get; private set; }

        [IgnoreDataMember]
        public const int CompletedEventId = int.MinValue;

        public AdventureEventGroup()
        {
            Events = new List<AdventureEvent>();
            NextAvailableEventId = 1;
        }

        public AdventureEventGroup(List<AdventureEvent> events)
        {
            Events = events ?? new List<AdventureEvent>();
            NextAvailableEventId = 1;
            Initialize();
        }

        public void Initialize()
        {
            m_eventsById.Clear();
            IsComplete = false;

            foreach (var loadedEvent in Events)
            {

                AddEventInternal(loadedEvent);
            }

            // If no event has id 1, the default pair's Value is null, so CurrentAdventureEvent
            // becomes null.
            var firstEvent = m_eventsById.FirstOrDefault(t => t.Key == 1);
            CurrentAdventureEvent = firstEvent.Value;
        }

        public AdventureEvent GetEvent(int id)
        {
            AdventureEvent result;
            // Returns null when the id is unknown.
            m_eventsById.TryGetValue(id, out result);

            return result;
        }

        public bool AddEvent(AdventureEvent addedEvent)
        {
            if (AddEventInternal(addedEvent))
            {
                // The event is added to Events only after AddEventInternal succeeds, so a rejected
                // duplicate leaves both collections unchanged.
                Events.Add(addedEvent);
                return true;
            }

            return false;
        }

        private bool AddEventInternal(AdventureEvent addedEvent)
        {
            // An id of 0 marks an unnumbered event, which takes the next free id, e.g. 4 when
            // events 1 to 3 exist.
            if (addedEvent.Id == 0)
            {
                addedEvent.Id = NextAvailableEventId;
            }
            else if (m_eventsById.ContainsKey(addedEvent.Id))
            {
                System.Console.WriteLine("Event Id already exist: " + addedEvent.Id);
                return false;
            }

            addedEvent.EventGroup = this;
            m_eventsById.Add(addedEvent.Id, addedEvent);

            // Keeps the counter above every id seen, so loading ids 1 and 7 leaves it at 8.
            if (addedEvent.Id >= NextAvailableEventId)
            {
                NextAvailableEventId = addedEvent.Id + 1;
            }

            return true;
        }

        public void AddResult(IAdventureEventResult result)
        {
            m_eventResults.Add(result);
        }

        public AdventureEventGroup Clone()
        {
            // Copies are taken from the dictionary values, so their order follows the dictionary
            // rather than Events, and the new group runs Initialize on them.
            var events = m_eventsById.Values.Select(t => t.Clone()).ToList();

            return new AdventureEventGroup(events)
            {
                Name = Name
            };
        }

        public void RemoveAllEvents()
        {
            Events.Clear();
            m_eventsById.Clear();
            m_eventResults.Clear();
            NextAvailableEventId = 1;
        }

        public void RemoveEvent(AdventureEvent removedEvent)
        {
            m_eventsById.Remove(removedEvent.Id);
            Events.Remove(removedEvent);

            // Ids are not reused otherwise; the counter goes back to 1 only when the group is
            // empty.
            if (Events.Count == 0)
            {
                NextAvailableEventId = 1;
            }
        }

        public void SetAsFirstEvent(AdventureEvent adventureEvent)
        {
            if (m_eventsById.ContainsKey(1))
            {
                System.Console.WriteLine("Unable to set as first event.  Event with Id == 1 already exists");
                return;
            }

            // Only the dictionary is rekeyed; the event keeps its place in Events under its new
            // id.
            m_eventsById.Remove(adventureEvent.Id);
            adventureEvent.Id = 1;
            m_eventsById.Add(adventureEvent.Id, adventureEvent);
        }
    }
}
