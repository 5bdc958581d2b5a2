/*
 * Applies the round's EnemyDamage to living monsters in list order as physical damage only. Each
 * monster takes damage up to its HP, and the rest carries over to the next monster. The first
 * player then takes the full PlayerDamage as physical damage, with no armor step and no cap.
 */
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Systems.Combat.RoundProcessors
{
    public class CthulhuCombatDamageRoundProcessor : AbstractRoundProcessor
    {
        public override void Process(CombatContext context)
        {
            var round = context.CurrentRound;
            var enemyDamage = round.EnemyDamage;

            foreach (var monster in context.Monsters)
            {
                if (monster.DeadCheck().IsDead)
                    continue;
                var monsterHp = (int)monster.GetAttributeValueOrZero("HP");
                var damageAssignment = this.GetOrAddDamageAssignment(monster, round);

                if (enemyDamage > 0)
                {
                    // Example: with 7 damage and a monster at 4 HP, 4 is applied here and 3 goes
                    // to the next living monster.
                    var damageDone = monsterHp > enemyDamage ? enemyDamage : monsterHp;
                    damageAssignment.ApplyDamage(DamageTypes.Physical, damageDone);
                    enemyDamage -= damageDone;
                }
                if (enemyDamage <= 0)
                    break;
            }

            var player = context.Players[0];
            round.PlayerAssignedDamage.Target = player;

            if (round.PlayerDamage > 0)
                round.PlayerAssignedDamage.ApplyDamage(DamageTypes.Physical, round.PlayerDamage);
        }
    }
}
