/*
 * An AdventureObject with an Id. Its EventGroup returns the "Room" entry of EventGroups, and
 * throws if EventGroups is null or has no such entry.
 */
using NortaTec.Adventures.Data.AdventureModels.Interfaces;

namespace NortaTec.Adventures.Data.AdventureModels
{
    public class BardRoom : AdventureObject
    {
        public string Id { get; set; }

        public IAdventureEventGroup EventGroup
        {
            get { return EventGroups["Room"]; }
        }
    }
}
