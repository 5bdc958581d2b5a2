using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Data.AdventureModels.Interfaces
{
    /// <summary>
    /// A named set of events run one at a time, starting from the event with id 1.
    /// </summary>
    public interface IAdventureEventGroup
    {
        string Name { get; }
        AdventureEvent CurrentAdventureEvent { get; set; }
        bool IsComplete { get; set; }
        int NumberOfEvents { get; }

        /// <summary>
        /// Returns null when no event has the id.
        /// </summary>
        AdventureEvent GetEvent(int id);

        void AddResult(IAdventureEventResult result);
    }
}
