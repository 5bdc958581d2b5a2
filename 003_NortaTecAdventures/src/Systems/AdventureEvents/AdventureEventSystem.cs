/*
 * Dispatches adventure events to processors chosen by the event's runtime type, and steps an event
 * group forward. The constructor fills the registry with the standard processors. ProcessGroup
 * runs the group's current event, stores the result on the group and moves the group to the
 * result's next event. It keeps processing on its own while the new events need no input. A
 * next-event id of int.MinValue or int.MaxValue, or an id the group cannot find, marks the group
 * complete instead.
 */
using System;
using System.Collections.Generic;
using NortaTec.Adventures.AdventureEvents;
using NortaTec.Adventures.AdventureEventProcessors;
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using NortaTec.Adventures.Systems.AdventureEvents.Interfaces;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;

namespace NortaTec.Adventures.Systems.AdventureEvents
{
    public class AdventureEventSystem : IAdventureEventSystem
    {
        /// <summary>
        /// Keyed by the exact event class given as T at registration. Lookup uses GetType(), so a
        /// subclass of a registered event type finds no processor.
        /// </summary>
        private readonly Dictionary<Type, IAdventureEventProcessor> m_processorsByType = new Dictionary<Type, IAdventureEventProcessor>();

        public AdventureEventSystem()
        {
            RegisterStandardEventProcessors();
        }

		/// <summary>
		/// Each processor is registered under the event type it handles, so a second processor for
		/// an already registered type would throw from Dictionary.Add.
		/// </summary>
		private void RegisterStandardEventProcessors()
        {
            RegisterHandler(new GotoRoomEventProcessor());
            RegisterHandler(new ChoiceEventProcessor());
			RegisterHandler(new CompleteAdventureEventProcessor());
            RegisterHandler(new SavingRollEventProcessor());
			RegisterHandler(new ModifyAttributeEventProcessor());
            RegisterHandler(new QueryEventProcessor());
            RegisterHandler(new DisplayGroupEventProcessor());
            RegisterHandler(new DiceRollEventProcessor());
            RegisterHandler(new DeadCheckEventProcessor());
            RegisterHandler(new CombatEventProcessor());
            RegisterHandler(new GenerateItemsEventProcessor());
            RegisterHandler(new SetTagEventProcessor());
            RegisterHandler(new CompleteEventGroupEventProcessor());
			RegisterHandler(new AquireItemEventProcessor());
			RegisterHandler(new UnAcquireItemsEventProcessor());
			RegisterHandler(new SetTagFromLookupEventProcessor());
			RegisterHandler(new QueryItemEventProcessor());
			RegisterHandler( new BardTextEventProcessor() );
			RegisterHandler( new RandomChoiceEventProcessor() );
			RegisterHandler(new AchievementEventProcessor());
			RegisterHandler(new ExecuteEventGroupEventProcessor());
			RegisterHandler(new CashOutItemsEventProcessor());
			RegisterHandler(new DivideGoldEventProcessor());
            RegisterHandler(new QueryCoinValueEventProcessor());
            RegisterHandler(new QueryAchievementEventProcessor());
            RegisterHandler(new WanderingMonsterEventProcessor());
		}

	    /// <summary>
	    /// T is inferred from the processor's generic interface, so the key is the event type it
	    /// handles. A duplicate T throws ArgumentException.
	    /// </summary>
	    public void RegisterHandler<T>(IAdventureEventProcessor<T> processor) where T : class
        {
            m_processorsByType.Add(typeof(T), processor);
        }

	    /// <summary>
	    /// Recursive. After a non-null result moves the group to a found event and names no next
	    /// room, the new event is processed too if it needs no input or is flagged to skip one
	    /// wait. Returns the result of the last event processed, which is null when that event has
	    /// no processor.
	    /// </summary>
	    public IAdventureEventResult ProcessGroup(IAdventureEventGroup group, IAdventureContext context)
        {
            IAdventureEventResult result = ProcessAdventureEvent(group.CurrentAdventureEvent, context);
            if (result != null)
            {
                group.AddResult(result);
                if (UpdateGroupsCurrentAdventureEvent(group, result))
                {
                    // A non-empty NextRoomId stops the automatic chain and returns this result. So
                    // does a null one, because null does not equal "".
                    if (result.NextRoomId == "")
                    {
                        if (!group.CurrentAdventureEvent.InputRequired || group.CurrentAdventureEvent.SkipNextInputRequired)
                        {
                            // The skip flag is used up once. It is cleared before recursing, so
                            // this event waits for input the next time it becomes current.
                            group.CurrentAdventureEvent.SkipNextInputRequired = false;
                            return ProcessGroup(group, context);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns true only when the group moved to a found event. Example: NextEventId 5 with
        /// event 5 present makes that event current and returns true. If event 5 is absent,
        /// NextEventId becomes int.MaxValue-1, the group is marked complete and false is returned.
        /// </summary>
        private bool UpdateGroupsCurrentAdventureEvent(IAdventureEventGroup group, IAdventureEventResult result)
        {
            if (result.NextEventId != int.MinValue && result.NextEventId != int.MaxValue)
            {
                AdventureEvent adventureEvent = group.GetEvent(result.NextEventId);
                if (adventureEvent != null)
                {
                    group.CurrentAdventureEvent = adventureEvent;
                    return true;
                }
                Console.WriteLine("NextEventId not found: " + result.NextEventId);
                // The unknown id is replaced with a value that is neither of the two sentinels
                // tested above, while the group is still marked complete below.
                result.NextEventId = int.MaxValue-1;
            }
            group.IsComplete = true;
            return false;
        }

	    /// <summary>
	    /// Looks up the processor by exact runtime type. An unregistered type is logged and yields
	    /// null, which ProcessGroup returns without touching the group. A null event throws on
	    /// GetType().
	    /// </summary>
	    private IAdventureEventResult ProcessAdventureEvent(AdventureEvent adventureEvent, IAdventureContext context)
        {
            IAdventureEventProcessor processor;
            if (m_processorsByType.TryGetValue(adventureEvent.GetType(), out processor))
            {
                return processor.Process(adventureEvent, context);
            }

            Console.WriteLine("No Registered Handler For Event Type: " + adventureEvent.GetType());
            return null;
        }

    }
}
