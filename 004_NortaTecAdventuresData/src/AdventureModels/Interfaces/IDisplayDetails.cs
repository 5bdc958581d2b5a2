/*
 * Read-only name, short description and full description for showing an item.
 */
namespace NortaTec.Adventures.Data.AdventureModels.Interfaces
{
    public interface IDisplayDetails
    {
        string Name { get; }
        string Description { get; }
        string FullDescription { get; }
    }
}
