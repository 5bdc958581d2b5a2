/*
 * Comparison between two values; Equal is zero, the default.
 */
namespace NortaTec.Adventures.Data.AdventureModels
{
    public enum CompareOperator
    {
        Equal = 0,
        GreaterThan,
        GreaterOrEqualTo,
        LowerThan,
        LowerOrEqualTo
    }
}
