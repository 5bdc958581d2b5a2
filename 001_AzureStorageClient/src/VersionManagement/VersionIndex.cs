/*
 * A table row describing one version of an item. Id is stored as the partition key, so all
 * versions of one item share a partition, and NextVersion computes the number that follows
 * Version.
 */
using System;
using AzureStorageClient.Storage;
using AzureStorageClient.Shared;
using Newtonsoft.Json;

namespace AzureStorageClient.VersionManagement
{
    [Serializable]
    public class VersionIndex : TableEntity
    {
        public string Version;
        public string Name;
        public string Description;
        public string Comments;
        public string IndexedBy;
        public DateTime IndexDate;
        
        /// <summary>
        /// Reads and writes PartitionKey, so Id and PartitionKey are always the same value.
        /// </summary>
        public string Id
        {
            get
            {
                return PartitionKey;
            }
            set
            {
                PartitionKey = value;
            }
        }

        /// <summary>
        /// Versions are decimal integers held as strings: null or empty gives "1" and "3" gives
        /// "4". Text that int.TryParse rejects, such as "1.2", throws FormatException.
        /// </summary>
        public virtual string NextVersion()
        {
            int version;
            if (string.IsNullOrEmpty(Version))
            {
                return "1";
            }
            else if (int.TryParse(Version, out version))
            {
                return (version + 1).ToString();
            }
            else
                throw new FormatException("Version string is not valid");
        }
    }
}
