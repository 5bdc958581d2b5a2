/*
 * Settles one round of this combat variant. The side with the higher attack deals damage rolled
 * between its minimum and maximum. Only the first monster and the first player are consulted.
 */
using System;
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Systems.Combat.RoundProcessors
{
    public class CthulhuStandardRoundAttackProcessor : AbstractRoundProcessor
    {

        public override void Process(CombatContext context)
        {
            int minDamage, maxDamage, damageDone;
            var round = context.CurrentRound;

            // The use of >= means a tie goes to the enemy, so this processor never produces
            // RoundResult.Tie.
            if (round.EnemyAttack >= round.PlayerAttack)
            {
                // Random.Next throws ArgumentOutOfRangeException when its lower bound exceeds its
                // upper bound, which happens here if DMIN is more than DMAX + 1.
                minDamage = (int)context.Monsters[0].GetAttributeValueOrZero("DMIN");
                maxDamage = (int)context.Monsters[0].GetAttributeValueOrZero("DMAX");

                // Random.Next excludes its upper bound, so it is given DMAX + 1. For example, a
                // range of 2 to 5 gives 2, 3, 4 or 5.
                damageDone = new Random().Next(minDamage, maxDamage + 1);

                round.EnemyDamage = 0;
                round.PlayerDamage = damageDone;
                round.Result = RoundResult.Lost;
            }
            else
            {
                minDamage = (int)context.Players[0].GetAttributeValueOrZero("DAMAGEVALUEMIN");
                maxDamage = (int)context.Players[0].GetAttributeValueOrZero("DAMAGEVALUEMAX");

                damageDone = new Random().Next(minDamage, maxDamage + 1);

                round.EnemyDamage = damageDone;
                round.PlayerDamage = 0;
                round.Result = RoundResult.Won;
            }
        }
    }
}
