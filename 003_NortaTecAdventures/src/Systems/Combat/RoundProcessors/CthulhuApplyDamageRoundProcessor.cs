/*
 * Applies a round's assigned damage using physical damage only: it goes to each monster's HP
 * attribute and to the player's HEALTH attribute. Dead state and totals are recorded on each
 * assignment in the same way as in the standard damage processor.
 */
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Systems.Combat.RoundProcessors
{
    public class CthulhuApplyDamageRoundProcessor : AbstractRoundProcessor
    {
        public override void Process(CombatContext context)
        {

            foreach (var damageAssignment in context.CurrentRound.AssignedDamage.Values)
            {
                var target = damageAssignment.Target;

                // Any spite amount on the assignment is left unused here.
                var totalDamage = damageAssignment.GetDamageOfType(DamageTypes.Physical);
                if (totalDamage > 0)
                {
                    target.ModifyAttribute("HP", -totalDamage);
                    damageAssignment.IsDead = target.DeadCheck().IsDead;
                }

                damageAssignment.CalculateTotalDamage();
            }

            // Apply damage to player
            var player = context.CurrentRound.PlayerAssignedDamage.Target;
            // A null Target means no damage was assigned to the player this round, since the
            // getter creates an empty assignment.
            if (player != null)
            {
                var damageAssignment = context.CurrentRound.PlayerAssignedDamage;
                var totalDamage = damageAssignment.GetDamageOfType(DamageTypes.Physical);
                if (totalDamage > 0)
                {
                    player.ModifyAttribute("HEALTH", -totalDamage);
                    damageAssignment.IsDead = player.DeadCheck().IsDead;
                }

                damageAssignment.CalculateTotalDamage();                
            }
        }
    }
}
