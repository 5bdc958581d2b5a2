/*
 * Describes one attribute: its key, how its value is read, whether it can be selected, and its
 * display details.
 */
using NortaTec.Adventures.Data.AdventureEnums;

namespace NortaTec.Adventures.Data.AdventureModels.Interfaces
{
    public interface IAdventureAttributeDefinition : IDisplayDetails
    {
        string Key { get; }
        AdventureAttributeValueType ValueType { get; }
        bool IsSelectable { get; }
    }
}
