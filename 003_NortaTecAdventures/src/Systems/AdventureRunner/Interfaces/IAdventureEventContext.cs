/*
 * Event-level context holding the current event and its group, named target factories and roll
 * lookup tables, with a way to rerun the current event.
 */
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using System;
using System.Collections.Generic;

namespace NortaTec.Adventures.Systems.AdventureRunner.Interfaces
{
    public interface IAdventureEventContext
    {
        AdventureEvent CurrentEvent { get; }
        IAdventureEventGroup EventGroup { get; }
        /// <summary>
        /// Targets are stored as factories, so each lookup yields the object only when called.
        /// </summary>
        IDictionary<string, Func<AdventureObject>> Targets { get; } 
        Dictionary<string, IRollLookupTable> RollLookupTables { get; }
        /// <summary>
        /// SavingRollEventProcessor calls this from its dice callback to resume the event.
        /// </summary>
        void ProcessCurrentEvent();
        event System.EventHandler CurrentEventChanged;
    }

    public interface IAdventureEventContextResult
    {
        bool Completed { get; }
        string NextRoomId { get; }

    }
}
