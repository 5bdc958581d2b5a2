/*
 * Versioned index record for creator adventures, carrying IpId, AdventureId, creator and author
 * strings.
 */
using AzureStorageClient.VersionManagement;

namespace NortaTec.Adventures.Data.CloudDataManagement.Models
{
    public class CreatorAdventureIndex : StorageVersionIndex
    {
        public string IpId;
        public string AdventureId;
        public string CreatedBy;
        public string Author;
    }
}
