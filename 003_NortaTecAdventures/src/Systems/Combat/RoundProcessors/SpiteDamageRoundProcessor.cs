/*
 * Turns sixes rolled in the round into spite damage. The player's sixes are applied across living
 * monsters in order, and each monster's physical damage is replaced with spite when the spite is
 * larger. The enemy's sixes are then compared against the player's physical damage in the same
 * way. This runs on assignments already filled in by a damage processor.
 */
using System.Linq;
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Systems.Combat.RoundProcessors
{
    public class SpiteDamageRoundProcessor : AbstractRoundProcessor
    {
        public override void Process(CombatContext context)
        {
            var round = context.CurrentRound;
            var enemyDamage = this.CalculateSpiteDamage(round.PlayerRollResults);

            foreach (var monster in context.Monsters)
            {
                if (monster.DeadCheck().IsDead)
                    continue;
                var monsterConValue = monster.HasAttribute("CON") ? "CON" : "MR";
                var monsterMrOrHealth = (int)monster.GetAttributeValueOrZero(monsterConValue);
                var damageAssignment = this.GetOrAddDamageAssignment(monster, round);
                var physicalDamageAssigned = damageAssignment.GetDamageOfType(DamageTypes.Physical);
                // Spite replaces physical only when it exceeds the physical damage and the
                // physical damage has not already used up the monster's CON or MR. Example: 3
                // sixes against a monster with MR 5 that has 2 physical gives physical 0 and spite
                // 3.
                if (enemyDamage > physicalDamageAssigned && monsterMrOrHealth != physicalDamageAssigned)
                {
                    damageAssignment.ApplyDamage(DamageTypes.Physical, 0);
                    var damageDone = monsterMrOrHealth > enemyDamage ? enemyDamage : monsterMrOrHealth;
                    damageAssignment.ApplyDamage(DamageTypes.Spite, damageDone);
                    enemyDamage -= damageDone;
                }
                else
                {
                    // When physical damage is kept, the remaining spite is reduced by that amount,
                    // so only the surplus reaches later monsters.
                    enemyDamage -= physicalDamageAssigned;
                }
                if (enemyDamage <= 0)
                    break;
            }

            enemyDamage = this.CalculateSpiteDamage(round.EnemyRollResults);
            var playerPhysicalDamage = round.PlayerAssignedDamage.GetDamageOfType(DamageTypes.Physical);
            // The player's spite is not capped by any attribute, and it is applied only when it
            // exceeds the physical damage already assigned.
            if (enemyDamage > playerPhysicalDamage)
            {
                round.PlayerAssignedDamage.ApplyDamage(DamageTypes.Physical, 0);
                round.PlayerAssignedDamage.ApplyDamage(DamageTypes.Spite, enemyDamage);
            }
        }

        private int CalculateSpiteDamage(RollResults rollResults)
        {
            // Spite equals the number of dice showing 6; for example, rolls of 6, 2 and 6 give 2.
            return rollResults.DieResults.Count(t => t == 6);
        }
    }
}
