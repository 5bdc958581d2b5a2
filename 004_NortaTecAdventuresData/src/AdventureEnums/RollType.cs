/*
 * Two kinds of roll; Standard is zero, the default value.
 */
namespace NortaTec.Adventures.Data.AdventureEnums
{
    public enum RollType
    {
        Standard = 0,
        Skill
    }
}
