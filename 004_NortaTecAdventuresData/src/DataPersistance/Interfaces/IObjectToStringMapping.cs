namespace NortaTec.Adventures.Data.DataPersistance.Interfaces
{
    /// <summary>
    /// Interface for mapping between strings and "object type strings" which are used
    /// when persisting data that contains objects which may have been subclassed or changed
    /// their namespaces.
    /// </summary>
    public interface IObjectToStringMapping
    {
        /// <summary>
        /// Registers the persisted name for T, so stored data stays readable if T is subclassed or
        /// moves namespace.
        /// </summary>
        void RegisterType<T>(string name);

        /// <summary>
        /// Returns the registered type string for data.
        /// </summary>
        string ObjectToString<T>(T data);
    }
}
