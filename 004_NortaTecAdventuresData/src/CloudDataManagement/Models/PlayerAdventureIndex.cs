/*
 * Versioned index record for published player adventures, holding ownership, author, cover and
 * title image references, extra info and costs.
 */
using AzureStorageClient.VersionManagement;

namespace NortaTec.Adventures.Data.CloudDataManagement.Models
{
    public class PlayerAdventureIndex : StorageVersionIndex
    {
        public string IpId;
        public string AdventureId;
        public string CreatedBy;
        public string Author;
        public string CoverImage;
        public string TitleImage;
        public string AdditionalInfo;
        public string SinglePlayCurrencySecondaryCost;
        /// <summary>
        /// The primary currency cost is an int, while the secondary cost is stored as a string.
        /// </summary>
        public int CurrencyPrimaryCost;     
    }
}
