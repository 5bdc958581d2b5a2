namespace NortaTec.Adventures.Data.AdventureModels
{
    /// <summary>
    /// A table looked up by a roll total, whatever the type of its values.
    /// </summary>
    public interface IRollLookupTable
    {
        string Name { get; set; }
        string Description { get; set; }
        RollConfiguration Config { get; set; }

        bool TryGetValue(int key, out object value);
    }
}
