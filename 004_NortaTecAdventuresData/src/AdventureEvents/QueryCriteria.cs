namespace NortaTec.Adventures.Data.AdventureEvents
{
    /// <summary>
    /// Base for the numeric query criteria; each carries the event to go on to when it is met.
    /// </summary>
    public abstract class QueryCriteria : IQueryCriteria
    {
        public int NextEventId { get; set; }

        public abstract bool MeetsCriteria(float value);
    }
}
