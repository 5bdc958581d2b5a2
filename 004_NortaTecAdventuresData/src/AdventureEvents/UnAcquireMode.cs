/*
 * How UnAcquireItemsEvent measures the items it takes: by quantity, all of them, or a percentage.
 */
namespace NortaTec.Adventures.Data.AdventureEvents
{
    public enum UnAcquireMode
    {
        Quantity = 0,
        All,
        Percent
    }
}
