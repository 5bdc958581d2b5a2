/*
 * Spreads the round's EnemyDamage across living monsters in list order. Each monster absorbs
 * damage first with HITS as armor, then with CON, or MR if it has no CON, as physical damage;
 * whatever is left carries on to the next monster. The first player takes PlayerDamage the same
 * way, but the physical part is not capped.
 */
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Systems.Combat.RoundProcessors
{
    public class CombatDamageRoundProcessor : AbstractRoundProcessor
    {
        public override void Process(CombatContext context)
        {
            var round = context.CurrentRound;
            var enemyDamage = round.EnemyDamage;

            foreach (var monster in context.Monsters)
            {
                if (monster.DeadCheck().IsDead)
                    continue;
                // Monsters with a CON attribute lose health from CON; the rest use MR.
                var monsterConValue = monster.HasAttribute("CON") ? "CON" : "MR";
                var monsterMr = (int)monster.GetAttributeValueOrZero(monsterConValue);
                var monsterHits = (int)monster.GetAttributeValueOrZero("HITS");
                var damageAssignment = this.GetOrAddDamageAssignment(monster, round);

                // Example: with EnemyDamage 10, HITS 3 and MR 5, the monster takes 3 armor and 5
                // physical damage, and the remaining 2 go to the next living monster.
                var hitsDamage = monsterHits > enemyDamage ? enemyDamage : monsterHits;
                damageAssignment.ApplyDamage(DamageTypes.Armor, hitsDamage);
                enemyDamage -= hitsDamage;
                if (enemyDamage > 0)
                {
                    var damageDone = monsterMr > enemyDamage ? enemyDamage : monsterMr;
                    damageAssignment.ApplyDamage(DamageTypes.Physical, damageDone);
                    enemyDamage -= damageDone;
                }
                if (enemyDamage <= 0)
                    break;
            }

            // Only the first player is targeted, so Players must not be empty.
            var player = context.Players[0];
            round.PlayerAssignedDamage.Target = player;

            if (round.PlayerDamage > 0)
            {
                var playerHits = (int)player.GetAttributeValueOrZero("HITS");
                var playerDamage = round.PlayerDamage;
                var hitsDamage = playerHits > playerDamage ? playerDamage : playerHits;
                round.PlayerAssignedDamage.ApplyDamage(DamageTypes.Armor, hitsDamage);
                playerDamage -= hitsDamage;
                // Any damage left after armor is applied in full as physical damage, without a cap
                // at the player's CON.
                if (playerDamage > 0)
                    round.PlayerAssignedDamage.ApplyDamage(DamageTypes.Physical, playerDamage);
            }
        }
    }
}
