namespace NortaTec.Adventures.Systems.Combat.Interfaces
{
    /// <summary>
    /// Advances a combat one state per ProcessCombat call.
    /// </summary>
    public interface ICombatSystem
    {
        ICombatSystem InitializeProcessors();
        void ProcessCombat(CombatContext context);
    }
}
