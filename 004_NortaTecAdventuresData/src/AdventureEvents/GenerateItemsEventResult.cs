/*
 * Result of item generation holding logged copies of the generated items. Its constructor accepts
 * any AdventureEvent and leaves GeneratedItems null.
 */
using System.Collections.Generic;
using NortaTec.Adventures.Data.AdventureLogs.LogEntries;
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    public class GenerateItemsEventResult : AdventureEventResult<GenerateItemsEvent>
    {
        public List<AdventureObjectLog> GeneratedItems { get; set; }

        public GenerateItemsEventResult()
        {
        }

        public GenerateItemsEventResult(AdventureEvent adventureEvent) : base(adventureEvent)
        {
        }
    }
}
