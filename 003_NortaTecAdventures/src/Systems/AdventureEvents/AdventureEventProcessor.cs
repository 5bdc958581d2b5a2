/*
 * Bridges the untyped processor interface to a typed one. The non-generic Process casts the event
 * to T and hands it to the subclass's typed Process.
 */
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using NortaTec.Adventures.Systems.AdventureEvents.Interfaces;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;

namespace NortaTec.Adventures.Systems.AdventureEvents
{
    public abstract class AdventureEventProcessor<T> : IAdventureEventProcessor<T> where T : class
    {

        public IAdventureEventResult Process(AdventureEvent adventureEvent, IAdventureContext context)
        {
            // An event that is not a T reaches the typed overload as null, because `as` yields
            // null instead of throwing.
            return Process(adventureEvent as T, context);
        }

        public abstract IAdventureEventResult Process(T adventureEvent, IAdventureContext context);
    }
}
