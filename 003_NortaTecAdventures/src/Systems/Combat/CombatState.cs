namespace NortaTec.Adventures.Systems.Combat
{
    /// <summary>
    /// The states of a combat. Complete is the round-complete alias; Completed means the combat is
    /// over.
    /// </summary>
    public enum CombatState
    {
        BeginCombat = 0,
        StartNextRound = 1,
        InitializeRound = StartNextRound,
        InProgress = StartNextRound,
        EnemyRolling = 2,
        RollForEnemyAttack = EnemyRolling,
        PlayerRolling = 3,
        RollForPlayerAttack = PlayerRolling,
        RoundComplete = 4,
        Complete = RoundComplete,
        Completed = 5
    }
}
