/*
 * Handles an achievement event by dispatching an unlock request with the event's key and the
 * context's character. It then builds the result, resets the event and records the result in the
 * context log.
 */
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using NortaTec.Adventures.Signals;
using NortaTec.Adventures.Systems.AdventureEvents;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;

namespace NortaTec.Adventures.AdventureEvents
{
    public class AchievementEventProcessor : AdventureEventProcessor<AchievementEvent>
    {
        public override IAdventureEventResult Process(AchievementEvent adventureEvent, IAdventureContext context)
        {
            AchievementSignals.RequestAchievementUnlock.Dispatch(adventureEvent.Key, context.Character);

            var state = new AchievementEventResult(adventureEvent);
            adventureEvent.Reset();
            context.Log.Record(state);
            return state;
        }
    }
}
