/*
 * Static signals for a combat's lifecycle: its start, with the context and the combat system
 * running it, each update, and its completion.
 */
using NortaTec.Adventures.Systems.Combat;
using NortaTec.Adventures.Systems.Combat.Interfaces;
using NortaTec.Core.Signals;

namespace NortaTec.Adventures.Signals
{
    public static class CombatSignals
    {
        public static Signal<CombatContext, ICombatSystem> BeginCombat = new Signal<CombatContext, ICombatSystem>();
        public static Signal<CombatContext> CombatUpdated = new Signal<CombatContext>();
        public static Signal<CombatContext> CombatComplete = new Signal<CombatContext>();
    }
}
