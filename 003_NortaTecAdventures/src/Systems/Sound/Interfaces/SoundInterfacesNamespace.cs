namespace NortaTec.Adventures.Systems.Sound.Interfaces
{
    /// <summary>
    /// Keeps this namespace visible to the files that import it; it holds no other type.
    /// </summary>
    internal static class SoundInterfacesNamespace
    {
    }
}
