namespace NortaTec.Adventures.Data.AdventureEvents
{
    /// <summary>
    /// One branch of an achievement query, taken when Value is among the given values.
    /// </summary>
    public interface IQueryAchievementCriteria
    {
        string Value { get; set; }
        int NextEventId { get; set; }
        bool MeetsCriteria(string[] values);
    }
}
