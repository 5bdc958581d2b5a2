/*
 * Sets the storage client's account name and SAS token on construction, so later storage calls
 * carry them; DownloadLatestSharedAdventures gathers shared adventure records and returns a new
 * adventure list, while SharedAdventureRecord pairs an adventure's latest player and creator
 * versions with maps of each.
 */
using System.Collections.Generic;
using NortaTec.Adventures.Data.AdventureModels;

namespace Assets.Scripts
{
    public class SharedAdventuresService
    {
        public SharedAdventuresService()
        {
            StorageServiceClient.Instance.SetAccountName("<storage-account-name>");
            StorageServiceClient.Instance.SetSASToken("<sas-token>");
        }

        public IList<Adventure> DownloadLatestSharedAdventures()
        {
            var sharedAdventures = GetSharedAdventureRecords();
            return new List<Adventure>();
        }

        private object GetSharedAdventureRecords()
        {
            return null;
        }
    }

    public class SharedAdventureRecord
    {
        public string IpId;
        public string AdventureId;
        public string MostRecentPlayerVersion;
        public string MostRecentCreatorVersion;
        /// <summary>
        /// SortedDictionary keeps these version keys ordered by the default string comparer, so
        /// enumeration follows key order rather than insertion order.
        /// </summary>
        public SortedDictionary<string, string> PlayerVersions;
        public SortedDictionary<string, string> CreatorVersions;
    }
}
