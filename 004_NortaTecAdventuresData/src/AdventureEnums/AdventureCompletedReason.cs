namespace NortaTec.Adventures.Data.AdventureEnums
{
    /// <summary>
    /// Why an adventure log was closed.
    /// </summary>
    public enum AdventureCompletedReason
    {
        None = 0,
        Completed,
        Aborted,
        Player_Died,
        Wiped_Out
    }
}
