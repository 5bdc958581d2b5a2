/*
 * Settles one round by comparing attack totals, and the loser takes the difference as damage. For
 * example, an enemy attack of 12 against a player attack of 9 gives PlayerDamage 3 and Lost. Equal
 * attacks give Tie with no damage to either side.
 */
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Systems.Combat.RoundProcessors
{
    public class StandardRoundAttackProcessor : AbstractRoundProcessor
    {
   
        public override void Process(CombatContext context)
        {
            var round = context.CurrentRound;
            if (round.EnemyAttack == round.PlayerAttack)
            {
                round.EnemyDamage = 0;
                round.PlayerDamage = 0;
                round.Result = RoundResult.Tie;
            }
            else if (round.EnemyAttack > round.PlayerAttack)
            {
                round.EnemyDamage = 0;
                round.PlayerDamage = round.EnemyAttack - round.PlayerAttack;
                round.Result = RoundResult.Lost;
            }
            else
            {
                round.EnemyDamage = round.PlayerAttack - round.EnemyAttack;
                round.PlayerDamage = 0;
                round.Result = RoundResult.Won;
            }
        }
    }
}
