namespace NortaTec.Adventures.Data.AdventureEvents
{
    /// <summary>
    /// A result that carries story text for the bard's retelling.
    /// </summary>
    public interface IBardEventResult
    {
        string BardText { get; set; }
    }
}
