using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;

namespace NortaTec.Adventures.Systems.AdventureEvents.Interfaces
{
    /// <summary>
    /// A processor for one event type T, registered under typeof(T).
    /// </summary>
    public interface IAdventureEventProcessor<T> : IAdventureEventProcessor where T : class
    {
        IAdventureEventResult Process(T adventureEvent, IAdventureContext context);
    }
}
