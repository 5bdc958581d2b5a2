/*
 * Cached store catalog data: a catalog version, the time it was cached, and lists of adventure and
 * bundle models.
 */
using System;
using System.Collections.Generic;

namespace NortaTec.Adventures.Data.AdventureModels {
    public class StoreData
    {
        public string CatalogVersion { get; set; }
        public DateTime CachedTimeStamp { get; set; }
        public List<CatalogItemModel> Adventures { get; set; }
        public List<BundleItemModel> Bundles { get; set; }
        /// <summary>
        /// A new instance gets a placeholder version, DateTime.MinValue and empty lists, so readers
        /// need no null checks.
        /// </summary>
        public StoreData() {
            CatalogVersion = "Not Set";
            CachedTimeStamp = DateTime.MinValue;
            Adventures = new List<CatalogItemModel>();
            Bundles = new List<BundleItemModel>();
        }
    }
}
