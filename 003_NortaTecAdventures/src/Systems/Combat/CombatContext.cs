/*
 * Holds the state of one combat: its CombatState, the monsters and players, and a list of
 * per-round records that grows by one each round. RoundContext collects each round's rolls and
 * attack totals, the damage assigned to each monster (keyed by monster id) and to the player, and
 * the round result. CurrentRound maps the 1-based CurrentRoundId onto that list, so rounds must be
 * appended in order.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;

namespace NortaTec.Adventures.Systems.Combat
{
    public class CombatContext
    {
        public CombatState CurrentState { get; set; }

        public List<Monster> Monsters { get; set; }

        public List<Character> Players { get; set; }

        public List<RoundContext> Rounds { get; set; }

        public int CurrentRoundId { get; set; }
        
        public bool PlayersSurvived { get; set; }

        /// <summary>
        /// Excluded from data-contract serialization, as is CurrentRound below, which is derived
        /// from Rounds.
        /// </summary>
        [IgnoreDataMember]
        public IAdventureContext AdventureContext { get; set; }

        [IgnoreDataMember]
        public RoundContext CurrentRound
        {
            // CurrentRoundId is 1-based: id 3 returns Rounds[2], and id 0, before any round is
            // added, throws ArgumentOutOfRangeException.
            get { return Rounds[CurrentRoundId - 1]; }
        }

        public CombatContext()
        {
            Rounds = new List<RoundContext>();
        }
    }

    public class RoundContext
    {
        private Dictionary<long, DamageAssignment> m_assignedDamage;
        private DamageAssignment m_playerAssignedDamage;

        public int RoundId { get; set; }

        public RollResults EnemyRollResults { get; set; }

        public RollResults PlayerRollResults { get; set; }

        public Dictionary<long, DamageAssignment> AssignedDamage
        {
            // Created on first read, so callers get an empty dictionary rather than null, even
            // after null was assigned.
            get { return m_assignedDamage ?? (m_assignedDamage = new Dictionary<long, DamageAssignment>()); }
            set { m_assignedDamage = value; }
        }
        
        public DamageAssignment PlayerAssignedDamage
        {
            get { return m_playerAssignedDamage ?? (m_playerAssignedDamage = new DamageAssignment()); }
            set { m_playerAssignedDamage = value; }
        }

        public int EnemyAttack { get; set; }

        public int PlayerAttack { get; set; }

        public int EnemyDamage { get; set; }

        public int PlayerDamage { get; set; }

        public RoundResult Result { get; set; }

        public bool RoundComplete { get; set; }

        /// <summary>
        /// Sums one damage type over the monster assignments only; PlayerAssignedDamage is not
        /// counted. Two monsters given 3 and 4 of the type give 7, and no assignments give 0.
        /// </summary>
        public int GetTotalDamageOfType(int damageType)
        {
            int totalDamage = 0;
            foreach (var damageAssignment in AssignedDamage.Values)
            {
                totalDamage += damageAssignment.GetDamageOfType(damageType);
            }
            return totalDamage;
        }
    }
}
