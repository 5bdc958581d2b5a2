/*
 * What happens to taken items: Discard, the default, or dropped in the room.
 */
namespace NortaTec.Adventures.Data.AdventureEvents
{
    public enum UnAcquireAction
    {
        Discard = 0,
        DropInRoom
    }
}
