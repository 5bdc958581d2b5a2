namespace NortaTec.Adventures.Data.AdventureEnums
{
    /// <summary>
    /// How an amount changes an attribute. Add to Reset are used by attribute events; Additive,
    /// Multiply and Absolute by attribute modifiers.
    /// </summary>
    public enum ModifierMode
    {
        Add = 0,
        Subtract,
        Percent,
        Set,
        Reset,
        Additive,
        Multiply,
        Absolute,
        Multiplicative = Multiply,
        Direct = Absolute
    }
}
