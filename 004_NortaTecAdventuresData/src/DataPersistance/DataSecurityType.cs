/*
 * Three levels of protection for stored data; default(DataSecurityType) is None.
 */
namespace NortaTec.Adventures.Data.DataPersistance
{
    public enum DataSecurityType
    {
        None = 0,
        Secure,
        SecureSplit
    }
}
