using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    /// <summary>
    /// Whether the saving roll passed; the processor picks the next event.
    /// </summary>
    public class SavingRollResult : AdventureEventResult<SavingRollEvent>
    {
        public bool Success { get; set; }

        public SavingRollResult()
        {
        }

        public SavingRollResult(SavingRollEvent adventureEvent) : base(adventureEvent)
        {
        }
    }
}
