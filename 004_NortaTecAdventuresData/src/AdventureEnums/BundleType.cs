namespace NortaTec.Adventures.Data.AdventureEnums
{
    /// <summary>
    /// What a store bundle grants. Tickets are the primary currency, also called gems.
    /// </summary>
    public enum BundleType
    {
        None = 0,
        Ticket = 1,
        CurrencyPrimary = Ticket,
        Gems = Ticket,
        Ebnis = 2,
        Vanity = 3
    }
}
