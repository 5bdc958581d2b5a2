/*
 * Names the index table and sets the waits, in milliseconds, for table creation, queries and
 * writes; each default of 1000 allows one check after one second.
 */
namespace AzureStorageClient.VersionManagement
{
    public class VersionManagerConfig
    {
        public string IndexTableName;

        public int TableCreationTimeoutMs = 1000;
        public int QueryTimeoutMs = 1000;
        public int InsertUpdateTimeoutMs = 1000;
    }
}
