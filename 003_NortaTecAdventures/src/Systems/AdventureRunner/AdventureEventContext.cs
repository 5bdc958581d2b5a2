/*
 * Runs one event group as a sub-context pushed onto an adventure context. Initialize stores the
 * group and context, creates empty target and lookup tables, fetches the event system from
 * Provider and pushes itself onto the context. It must run before ProcessCurrentEvent. Each
 * ProcessCurrentEvent steps the group through the event system. It then either pops itself with a
 * completion result when the group is finished, or reports the new current event through
 * CurrentEventChanged and, when RaiseGlobalSignals is set, a global signal.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using NortaTec.Adventures.Signals;
using NortaTec.Adventures.Systems.AdventureEvents;
using NortaTec.Adventures.Systems.AdventureEvents.Interfaces;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using NortaTec.Core.Services;

namespace NortaTec.Adventures.Systems.AdventureRunner
{
	public class AdventureEventContext : IAdventureEventContext
	{
		public event EventHandler CurrentEventChanged;

		protected IAdventureEventSystem m_adventureEventSystem;
		protected IAdventureContext m_adventureContext;
		protected AdventureEventGroup m_adventureEventGroup;

		public AdventureEvent CurrentEvent
		{
			get { return m_adventureEventGroup.CurrentAdventureEvent; }
		}

		public IAdventureEventGroup EventGroup
		{
			get { return m_adventureEventGroup; }
		}

		/// <summary>
		/// Replaced with new empty dictionaries on every Initialize call.
		/// </summary>
		public IDictionary<string, Func<AdventureObject>> Targets { get; private set; }
        public Dictionary<string, IRollLookupTable> RollLookupTables { get; private set; }
        public bool RaiseGlobalSignals { get; set; }

		public void Initialize(AdventureEventGroup eventGroup, IAdventureContext adventureContext)
        {
            m_adventureContext = adventureContext;
			m_adventureEventGroup = eventGroup;
			Targets = new Dictionary<string, Func<AdventureObject>>();
            RollLookupTables = new Dictionary<string, IRollLookupTable>();
			m_adventureEventSystem = Provider.Get<IAdventureEventSystem>();

            // Pushing comes last, so the context receives this instance only after all its fields
            // are set.
            adventureContext.PushContext(this);
		}

		/// <summary>
		/// A null result means the current event had no registered processor. In that case the
		/// outer context's current event decides what happens: if it needs input, listeners are
		/// notified; otherwise the outer context processes on its own.
		/// </summary>
		public virtual void ProcessCurrentEvent()
		{
			IAdventureEventResult result = m_adventureEventSystem.ProcessGroup(m_adventureEventGroup, m_adventureContext);

			if (result != null)
			{
				// ProcessGroup also flags the group complete for int.MinValue, so both checks lead
				// to the same completion result carrying NextRoomId.
				if (result.NextEventId == Int32.MinValue)
				{
					OnCompleted(new AdventureEventContextResult { Completed = true, NextRoomId = result.NextRoomId });
					return;
				}

				if (m_adventureEventGroup.IsComplete)
				{
					OnCompleted(new AdventureEventContextResult { Completed = true, NextRoomId = result.NextRoomId });
					return;
				}

				OnCurrentEventChanged();

				if (RaiseGlobalSignals)
				{
					AdventureSignals.CurrentEventChanged.Dispatch(m_adventureContext);
				}
			}
            else
            {
                if (m_adventureContext.CurrentEvent.InputRequired)
                {
                    OnCurrentEventChanged();

                    if (RaiseGlobalSignals)
                    {
                        AdventureSignals.CurrentEventChanged.Dispatch(m_adventureContext);
                    }
                }
                else
                {
                    m_adventureContext.ProcessCurrentEvent();
                }
            }
		}

		/// <summary>
		/// Popping hands the result to the outer context, and the immediate ProcessCurrentEvent
		/// resumes the outer flow without waiting for input.
		/// </summary>
		protected void OnCompleted(AdventureEventContextResult result)
		{
			m_adventureContext.PopContext(result);
            m_adventureContext.ProcessCurrentEvent();
		}

	    protected void OnCurrentEventChanged()
	    {
            // Copying the delegate first means a handler removed between the null check and the
            // call cannot cause a null invocation. The sender is this context and the args are
            // null.
            EventHandler handler = CurrentEventChanged;

            if (handler != null)
                handler(this, null);
	    }
	}

}
