namespace NortaTec.Adventures.Data.AdventureModels.Interfaces
{
    /// <summary>
    /// An event that always continues with one given event.
    /// </summary>
    public interface INextEventId
    {
        int NextEventId { get; set; }
    }
}
