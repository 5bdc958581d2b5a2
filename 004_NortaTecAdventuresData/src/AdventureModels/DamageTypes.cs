/*
 * Integer damage type ids, matching the int keys of DamageAssignment.DamageByType.
 */
namespace NortaTec.Adventures.Data.AdventureModels
{
    public static class DamageTypes
    {
        public static readonly int Physical = 1;
        public static readonly int Armor = 2;
        public static readonly int Spite = 3;
    }
}
