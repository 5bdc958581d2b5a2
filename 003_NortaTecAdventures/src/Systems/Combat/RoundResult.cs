namespace NortaTec.Adventures.Systems.Combat
{
    /// <summary>
    /// Outcome of one round from the player's side.
    /// </summary>
    public enum RoundResult
    {
        None = 0,
        Tie = 1,
        Tied = Tie,
        Won = 2,
        MonsterLost = Won,
        Lost = 3,
        PlayerLost = Lost
    }
}
