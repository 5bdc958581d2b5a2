using System.Runtime.Serialization;
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    /// <summary>
    /// Roll against an attribute at a difficulty; play goes on to SuccessEventId or FailEventId.
    /// The roll and the threshold needed are per-run state.
    /// </summary>
    public class SavingRollEvent : InputRequiredAdventureEvent
    {
        /// <summary>
        /// Lowest roll that can pass a reroll, and the lowest threshold a saving roll asks for.
        /// </summary>
        public static int MinimumNeeded = 5;

        public string Attribute { get; set; }
        public string Difficulty { get; set; }
        public int Level { get; set; }
        public int SuccessEventId { get; set; }
        public int FailEventId { get; set; }
        public string ResultTarget { get; set; }
        public string ResultAttribute { get; set; }
        public RollConfiguration RollConfiguration { get; set; }

        [IgnoreDataMember]
        public RollResults RollResults { get; set; }
        [IgnoreDataMember]
        public bool IsReRoll { get; set; }
        [IgnoreDataMember]
        public int ReRollAttempts { get; set; }
        [IgnoreDataMember]
        public int NeededValue { get; set; }

        /// <summary>
        /// The roll total needed to pass, as worked out when the roll was offered.
        /// </summary>
        [IgnoreDataMember]
        public int ToHit
        {
            get { return NeededValue; }
        }

        public override AdventureEvent Clone()
        {
            SavingRollEvent result = new SavingRollEvent
            {
                Attribute = Attribute,
                Difficulty = Difficulty,
                Level = Level,
                SuccessEventId = SuccessEventId,
                FailEventId = FailEventId,
                ResultTarget = ResultTarget,
                ResultAttribute = ResultAttribute,
                RollConfiguration = RollConfiguration
            };

            CloneTo(result);

            return result;
        }

        /// <summary>
        /// Drops the roll and the rerolls made, so the event rolls afresh.
        /// </summary>
        public override void Reset()
        {
            RollResults = null;
            ReRollAttempts = 0;
        }
    }
}
