namespace NortaTec.Adventures.Data.AdventureModels.Extensions
{
    /// <summary>
    /// Files import this namespace without using anything from it; this type makes it exist for
    /// the projects that reference this one.
    /// </summary>
    internal static class NamespaceAnchor
    {
    }
}
