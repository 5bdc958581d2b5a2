/*
 * Base for round processors: it holds the Priority that orders them in the combat system and a
 * helper that gives each monster one DamageAssignment per round.
 */
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Systems.Combat.Interfaces;

namespace NortaTec.Adventures.Systems.Combat.RoundProcessors
{
    public abstract class AbstractRoundProcessor : ICombatRoundProcessor
    {
        public abstract void Process(CombatContext context);
        #region Implementation of ICombatRoundProcessor

        public int Priority { get; set; }

        #endregion

        /// <summary>
        /// Keyed by the monster's InstanceId, so repeated calls for the same monster in a round
        /// return the same object, and several processors can add damage to it.
        /// </summary>
        protected DamageAssignment GetOrAddDamageAssignment(Monster monster, RoundContext round)
        {
            DamageAssignment damageAssignment;
            if (!round.AssignedDamage.TryGetValue(monster.InstanceId, out damageAssignment))
            {
                damageAssignment = new DamageAssignment {Target = monster};
                round.AssignedDamage.Add(monster.InstanceId, damageAssignment);
            }
            return damageAssignment;
        }
    }
}
