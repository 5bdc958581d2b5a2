/*
 * Input-requiring dice roll on a target's attribute. It holds a list of query criteria, a roll
 * configuration and the rolled results. Clone copies the setup but not the results, and Reset
 * clears the results so the event can be rolled again.
 */
using System.Collections.Generic;
using System.Linq;
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureModels;
using System.Runtime.Serialization;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    public class DiceRollEvent : InputRequiredAdventureEvent, IQueryCriteriaAdventureEvent
    {
        public int NextEventId { get; set; }
        public string Target { get; set; }
        public string Attribute { get; set; }
        public List<IQueryCriteria> Criteria { get; set; }
        public RollConfiguration RollConfiguration { get; set; }
        public RollResults RollResults { get; set; }

        /// <summary>
        /// Used when nothing else is set: one six-sided die with a standard roll. The attribute
        /// keeps the static member out of serialization.
        /// </summary>
        [IgnoreDataMember]
        public static readonly RollConfiguration DefaultRollConfiguration = new RollConfiguration
        {
            NumberOfDie = 1,
            DieType = DieType.D6,
            RollType = RollType.Standard
        };

        /// <summary>
        /// NextEventId starts at int.MaxValue and Criteria starts empty, so a new event never holds
        /// a null criteria list.
        /// </summary>
        public DiceRollEvent()
        {
            NextEventId = int.MaxValue;
            RollConfiguration = DefaultRollConfiguration;
            Criteria = new List<IQueryCriteria>();
        }

        public override AdventureEvent Clone()
        {
            // Criteria is copied into a new list, so adding to the clone's list leaves the
            // source's list alone. A null list becomes empty. RollResults is not copied.
            DiceRollEvent result = new DiceRollEvent
            {
                NextEventId = NextEventId,
                Target = Target,
                Attribute = Attribute,
                Criteria = Criteria?.ToList() ?? new List<IQueryCriteria>(),
                RollConfiguration = RollConfiguration
            };

            CloneTo(result);

            return result;
        }

        public override void Reset()
        {
            RollResults = null;
        }

    }
}
