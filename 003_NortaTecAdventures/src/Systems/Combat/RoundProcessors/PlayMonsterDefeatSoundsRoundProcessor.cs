/*
 * Looks at the current round's damage assignments. For each assignment marked dead, it dispatches
 * its target's DefeatSoundKey through PlaySoundEffect; each target is expected to be a Monster.
 */
using NortaTec.Adventures.Data.AdventureModels;
using static NortaTec.Adventures.Data.AdventureSignals.SoundSignals;

namespace NortaTec.Adventures.Systems.Combat.RoundProcessors
{
    public class PlayMonsterDefeatSoundsRoundProcessor : AbstractRoundProcessor
    {
        public override void Process(CombatContext context)
        {
            foreach (var damageAssignment in context.CurrentRound.AssignedDamage.Values)
                if (damageAssignment.IsDead)
                    PlaySoundEffect.Dispatch((damageAssignment.Target as Monster).DefeatSoundKey);
        }
    }
}
