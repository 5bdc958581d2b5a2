/*
 * Full adventure context built on the event context. It exposes the profile, adventure, character,
 * current room, status, item generators and log, manages a stack of child contexts, and resolves
 * targets and roll lookup tables.
 */
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureLogs.Interfaces;
using NortaTec.Adventures.Data.AdventureModels;
using System;
using System.Collections.Generic;

namespace NortaTec.Adventures.Systems.AdventureRunner.Interfaces
{
    public interface IAdventureContext : IAdventureEventContext, IDisposable
    {
        UserProfile UserProfile { get; }
        Adventure Adventure { get; }
        Character Character { get; }
        Room CurrentRoom { get; }
        CompleteAdventureStatus Status { get; set; }
        IDictionary<string, ItemGeneratorDefinition> ItemGeneratorDefinitions { get; }
        IAdventureLog Log { get; }
        IAdventureEventContextResult LastChildContextResult { get; }
        void PushContext(IAdventureEventContext childContext);
        void SetAdventureState();
        IAdventureEventContext PopContext(AdventureEventContextResult result);
        IRollLookupTable GetLookupTable(string name);
        /// <summary>
        /// The processors here treat a null return as a target that could not be found.
        /// </summary>
        AdventureObject DetermineTarget(string target);
        AdventureObject DetermineTarget(string target, string targetId);
    }
}
