/*
 * Input-requiring wandering-monster encounter. It holds monster data and four next ids: success or
 * fail for the fight, and found or not found for the encounter. As with combat, the outcome and
 * context are runtime-only, Clone does not copy them, and Reset clears them.
 */
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using System.Runtime.Serialization;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    public class WanderingMonsterEvent : InputRequiredAdventureEvent
    {
        /// <summary>
        /// Null means no fight outcome yet. The attribute keeps this out of serialized data.
        /// </summary>
        [IgnoreDataMember]
        public bool? Success { get; set; }

        [IgnoreDataMember]
        public object CombatContext { get; set; }

        public string MonsterExp { get; set; }
        public int MonsterCount { get; set; }
        public int SuccessEventId { get; set; }
        public int FailEventId { get; set; }
        public int FoundEventId { get; set; }
        public int NotFoundEventId { get; set; }

        public override AdventureEvent Clone()
        {
            // All four next ids are copied, but the runtime outcome and context are not.
            var result = new WanderingMonsterEvent
            {
                MonsterExp = MonsterExp,
                MonsterCount = MonsterCount,
                SuccessEventId = SuccessEventId,
                FailEventId = FailEventId,
                FoundEventId = FoundEventId,
                NotFoundEventId = NotFoundEventId
            };

            CloneTo(result);

            return result;
        }

        public override void Reset()
        {
            Success = null;
            CombatContext = null;
        }
    }
}
