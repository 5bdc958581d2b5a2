namespace NortaTec.Adventures.Data.AdventureEvents
{
    /// <summary>
    /// One branch of a query: when a value meets it, play continues at its NextEventId.
    /// </summary>
    public interface IQueryCriteria
    {
        int NextEventId { get; set; }
        bool MeetsCriteria(float value);
    }
}
