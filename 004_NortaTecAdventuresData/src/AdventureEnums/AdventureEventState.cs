namespace NortaTec.Adventures.Data.AdventureEnums
{
    /// <summary>
    /// Progress of an event that runs over several steps. Zero is the state of a new or reset
    /// event, under each of the names the callers use for it.
    /// </summary>
    public enum AdventureEventState
    {
        Invalid = 0,
        NotStarted = Invalid,
        Unprocessed = Invalid,
        Processing,
        ResolvingConflicts,
        Resolved,
        Complete
    }
}
