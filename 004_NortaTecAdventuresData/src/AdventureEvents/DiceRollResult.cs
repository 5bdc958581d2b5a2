/*
 * Result of a dice roll event. Both constructors leave NextEventId unset.
 */
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    public class DiceRollResult : AdventureEventResult<DiceRollEvent>
    {
        public DiceRollResult()
        {
        }

        public DiceRollResult(DiceRollEvent adventureEvent) : base(adventureEvent)
        {
        }
    }
}
