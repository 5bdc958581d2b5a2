/*
 * Applies a round's assigned damage: each monster and the player lose the sum of their physical
 * and spite damage, their dead state is recorded on the assignment, and each assignment's total is
 * calculated.
 */
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Systems.Combat.RoundProcessors
{
    public class ApplyDamageRoundProcessor : AbstractRoundProcessor
    {
        public override void Process(CombatContext context)
        {

            foreach (var damageAssignment in context.CurrentRound.AssignedDamage.Values)
            {
                var target = damageAssignment.Target;

                // Monsters with a CON attribute lose CON; any other monster loses MR instead.
                string hpProp = target.HasAttribute("CON") ? "CON" : "MR";
                var totalDamage = damageAssignment.GetDamageOfType(DamageTypes.Physical) + damageAssignment.GetDamageOfType(DamageTypes.Spite);
                // At zero or less nothing is modified and IsDead is not updated, but the total is
                // still calculated below.
                if (totalDamage > 0)
                {
                    target.ModifyAttribute(hpProp, -totalDamage);
                    damageAssignment.IsDead = target.DeadCheck().IsDead;
                }

                damageAssignment.CalculateTotalDamage();
            }

            // Apply damage to player
            var player = context.CurrentRound.PlayerAssignedDamage.Target;
            // The getter creates an empty assignment when none was set, so a null Target is how a
            // round without player damage shows up.
            if (player != null)
            {
                var damageAssignment = context.CurrentRound.PlayerAssignedDamage;
                // For example, physical 3 and spite 2 call ModifyAttribute("CON", -5) on the
                // player.
                var totalDamage = damageAssignment.GetDamageOfType(DamageTypes.Physical) + damageAssignment.GetDamageOfType(DamageTypes.Spite);
                if (totalDamage > 0)
                {
                    player.ModifyAttribute("CON", -totalDamage);
                    damageAssignment.IsDead = player.DeadCheck().IsDead;
                }

                damageAssignment.CalculateTotalDamage();                
            }
        }
    }
}
