using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    /// <summary>
    /// The processor builds this without the event and sets the chosen next event itself.
    /// </summary>
    public class RandomChoiceEventResult : AdventureEventResult<RandomChoiceEvent>
    {
        public RandomChoiceEventResult()
        {
        }

        public RandomChoiceEventResult(RandomChoiceEvent adventureEvent) : base(adventureEvent)
        {
        }
    }
}
