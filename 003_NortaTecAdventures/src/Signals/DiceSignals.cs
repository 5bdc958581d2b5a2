/*
 * Declares three shared dice-roll signals. Each passes a RollConfiguration, an Action<RollResults>
 * callback and an untyped object. VisualRoll also carries a RollResults, and EnemyVisualRoll
 * carries a trailing bool.
 */
using System;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Core.Signals;

namespace NortaTec.Adventures.Signals
{
    public static class DiceSignals
    {
        public static Signal<RollConfiguration, Action<RollResults>, RollResults, object> VisualRoll = new Signal<RollConfiguration, Action<RollResults>, RollResults, object>();

        public static Signal<RollConfiguration, Action<RollResults>, object, bool> EnemyVisualRoll = new Signal<RollConfiguration, Action<RollResults>, object, bool>();

        public static Signal<RollConfiguration, Action<RollResults>, object> SystemRoll = new Signal<RollConfiguration, Action<RollResults>, object>();
    }
}
