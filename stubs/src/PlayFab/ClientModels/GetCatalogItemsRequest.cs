// Stand-in for PlayFab.ClientModels.GetCatalogItemsRequest of the PlayFab client SDK (sign-in and billing service): the items of one catalog version.
namespace PlayFab.ClientModels
{
    public class GetCatalogItemsRequest
    {
        public string CatalogVersion;
    }
}
