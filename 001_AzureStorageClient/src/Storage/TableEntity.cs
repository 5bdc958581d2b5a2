namespace AzureStorageClient.Storage
{
    /// <summary>
    /// A table row: the keys here, the other columns are the public fields and properties of the
    /// derived type.
    /// </summary>
    public class TableEntity
    {
        public string PartitionKey { get; set; }
        public string RowKey { get; set; }
    }
}
