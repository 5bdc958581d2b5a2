/*
 * Decides whether combat has ended, like the standard check but with different attributes.
 * Monsters are alive while HP is above zero and players while HEALTH is above zero.
 * PlayersSurvived is set only when one side is down, and is false if both are. Otherwise the state
 * returns to InProgress.
 */
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Systems.Combat.RoundProcessors
{
    public class CthulhuCombatCompleteCheckRoundProcessor : AbstractRoundProcessor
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
        /// An empty monster list counts as all dead, which ends the combat.
        /// </summary>
        private bool AreAllMonstersDead(CombatContext context)
        {
            foreach (var monster in context.Monsters)
                if (monster.GetAttributeValueOrZero("HP") > 0)
                    return false;
            return true;
        }
        
        private bool AreAllPlayersDead(CombatContext context)
        {
            foreach (var player in context.Players)
                if (player.GetAttributeValueOrZero("HEALTH") > 0)
                    return false;
            return true;
        }
    }
}
