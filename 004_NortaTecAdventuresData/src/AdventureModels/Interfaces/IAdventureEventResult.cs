namespace NortaTec.Adventures.Data.AdventureModels.Interfaces
{
    /// <summary>
    /// Outcome of one event: where play goes next and whether the player must act first.
    /// </summary>
    public interface IAdventureEventResult
    {
        int EventId { get; set; }
        int NextEventId { get; set; }
        string NextRoomId { get; set; }
        bool InputRequired { get; set; }
    }
}
