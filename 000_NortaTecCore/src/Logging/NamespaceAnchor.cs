namespace NortaTec.Core.Logging
{
    /// <summary>
    /// Nothing from this namespace is used yet; this type lets files import it.
    /// </summary>
    internal static class NamespaceAnchor
    {
    }
}
