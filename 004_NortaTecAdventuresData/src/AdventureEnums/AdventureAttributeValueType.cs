namespace NortaTec.Adventures.Data.AdventureEnums
{
    /// <summary>
    /// How an attribute's value is read: a number, a flag (forced to 1 when bound) or a yes/no
    /// value.
    /// </summary>
    public enum AdventureAttributeValueType
    {
        Number = 0,
        Flag,
        Boolean
    }
}
