namespace NortaTec.Adventures.Data.AdventureEnums
{
    /// <summary>
    /// How an adventure ended. Each outcome has several names; zero means the adventure is still
    /// running.
    /// </summary>
    public enum CompleteAdventureStatus
    {
        InProgress = 0,
        Completed = 1,
        Complete = Completed,
        Success = Completed,
        Succeeded = Completed,
        Player_Died = 2,
        Died = Player_Died,
        Dead = Player_Died,
        Party_Wiped = 3,
        Failed = Party_Wiped,
        Fail = Party_Wiped
    }
}
