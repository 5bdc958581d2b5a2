/*
 * Contract for running an event group against a context and for registering typed event
 * processors, whose event type must be a reference type.
 */
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using NortaTec.Adventures.Systems.AdventureEvents.Interfaces;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;

namespace NortaTec.Adventures.Systems.AdventureEvents
{
    public interface IAdventureEventSystem
    {
        IAdventureEventResult ProcessGroup(IAdventureEventGroup group, IAdventureContext context);
        void RegisterHandler<T>(IAdventureEventProcessor<T> processor) where T : class;
    }
}
