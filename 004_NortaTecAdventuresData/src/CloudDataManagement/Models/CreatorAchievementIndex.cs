/*
 * Versioned storage index record for creator achievements, adding the owning IpId.
 */
using AzureStorageClient.VersionManagement;

namespace NortaTec.Adventures.Data.CloudDataManagement.Models
{
    public class CreatorAchievementIndex : StorageVersionIndex
    {
        public string IpId;
    }
}
