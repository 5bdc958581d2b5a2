namespace NortaTec.Adventures.Data.AdventureModels
{
    /// <summary>
    /// A test an item must pass for an item achievement.
    /// </summary>
    public interface IItemCriteria
    {
        IItemCriteria Clone();
        bool MeetsCriteria(AdventureObject target);
    }
}
