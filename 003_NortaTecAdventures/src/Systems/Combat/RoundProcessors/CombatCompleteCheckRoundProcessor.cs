/*
 * Decides after each round whether combat has ended. Combat ends when no monster has CON or MR
 * above zero, or when no player has CON above zero. PlayersSurvived is then true only if some
 * player still has CON. When both sides are down, it is false. In all other cases the state is set
 * back to InProgress.
 */
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Systems.Combat.RoundProcessors
{
    public class CombatCompleteCheckRoundProcessor : AbstractRoundProcessor
    {
        public override void Process(CombatContext context)
        {
            var complete = false;
            var monstersDead = this.AreAllMonstersDead(context);
            var playersDead = this.AreAllPlayersDead(context);
            
            if (monstersDead || playersDead)
            {
                context.PlayersSurvived = !playersDead;
                complete = true;
            }
            context.CurrentState = complete ? CombatState.Completed : CombatState.InProgress;
        }

        /// <summary>
        /// A monster still counts as alive if either CON or MR is positive, and an empty monster
        /// list counts as all dead.
        /// </summary>
        private bool AreAllMonstersDead(CombatContext context)
        {
            foreach (var monster in context.Monsters)
                if (monster.GetAttributeValueOrZero("CON") > 0 || monster.GetAttributeValueOrZero("MR") > 0)
                    return false;
            return true;
        }
        
        private bool AreAllPlayersDead(CombatContext context)
        {
            foreach (var player in context.Players)
                if (player.GetAttributeValueOrZero("CON") > 0)
                    return false;
            return true;
        }
    }
}
