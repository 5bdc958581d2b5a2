/*
 * Input-requiring combat event: a monster expression and count, plus success and fail event ids.
 * Its outcome and combat context are runtime-only state, which Clone does not copy and Reset
 * clears.
 */
using NortaTec.Adventures.Data.AdventureModels;
using System.Runtime.Serialization;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    public class CombatEvent : InputRequiredAdventureEvent
    {
        /// <summary>
        /// Null means no outcome yet. The attribute keeps this out of serialized data.
        /// </summary>
        [IgnoreDataMember]
        public bool? Success { get; set; }

        [IgnoreDataMember]
        public object CombatContext { get; set; }

        public string MonsterExp { get; set; }
        public int MonsterCount { get; set; }
        public int SuccessEventId { get; set; }
        public int FailEventId { get; set; }

        public override AdventureEvent Clone()
        {
            CombatEvent result = new CombatEvent
            {
                MonsterExp = MonsterExp,
                MonsterCount = MonsterCount,
                SuccessEventId = SuccessEventId,
                FailEventId = FailEventId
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
