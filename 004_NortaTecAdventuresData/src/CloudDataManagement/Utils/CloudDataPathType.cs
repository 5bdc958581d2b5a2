namespace NortaTec.Adventures.Data.CloudDataManagement.Utils
{
    /// <summary>
    /// Whether a cloud path names an index table or a storage container.
    /// </summary>
    public enum CloudDataPathType
    {
        Index = 0,
        Storage
    }
}
