// Stand-in for PlayFab.ClientModels.GetCatalogItemsResult of the PlayFab client SDK (sign-in and billing service): the items of one catalog version.
using System.Collections.Generic;

namespace PlayFab.ClientModels
{
    public class GetCatalogItemsResult
    {
        public List<CatalogItem> Catalog;
    }
}
