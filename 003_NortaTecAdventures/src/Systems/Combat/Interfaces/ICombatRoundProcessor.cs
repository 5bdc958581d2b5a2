namespace NortaTec.Adventures.Systems.Combat.Interfaces
{
    /// <summary>
    /// One step run at the end of each round, in ascending Priority order.
    /// </summary>
    public interface ICombatRoundProcessor
    {
        int Priority { get; set; }
        void Process(CombatContext context);
    }
}
