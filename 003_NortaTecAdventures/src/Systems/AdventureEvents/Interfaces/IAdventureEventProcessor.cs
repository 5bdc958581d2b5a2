/*
 * Non-generic processor contract that takes the base AdventureEvent, so callers can process an
 * event without knowing its concrete type.
 */
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
namespace NortaTec.Adventures.Systems.AdventureEvents.Interfaces
{
    public interface IAdventureEventProcessor
    {
        IAdventureEventResult Process(AdventureEvent adventureEvent, IAdventureContext context);
    }
}
