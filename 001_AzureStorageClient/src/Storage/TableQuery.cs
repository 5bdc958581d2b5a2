namespace AzureStorageClient.Storage
{
    /// <summary>
    /// An OData filter such as "PartitionKey eq 'id' and RowKey eq 'master'"; quotes inside
    /// values are doubled by the caller.
    /// </summary>
    public class TableQuery
    {
        public string Filter { get; set; }

        public override string ToString()
        {
            return Filter;
        }
    }
}
