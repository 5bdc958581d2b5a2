/*
 * Bard text result, built on an abstract generic base that adds a BardText string to any event
 * result.
 */
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    public class BardTextEventResult : BardEventResult<BardTextEvent>
    {
        public BardTextEventResult()
        {
        }
    }

    public abstract class BardEventResult<T> : AdventureEventResult<T>, IBardEventResult
    {

        public string BardText { get; set; }
    }
}
