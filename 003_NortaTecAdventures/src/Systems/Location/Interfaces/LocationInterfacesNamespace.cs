namespace NortaTec.Adventures.Systems.Location.Interfaces
{
    /// <summary>
    /// Keeps this namespace visible to the files that import it; it holds no other type.
    /// </summary>
    internal static class LocationInterfacesNamespace
    {
    }
}
