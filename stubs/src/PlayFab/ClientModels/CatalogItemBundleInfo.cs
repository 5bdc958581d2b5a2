// Stand-in for PlayFab.ClientModels.CatalogItemBundleInfo of the PlayFab client SDK (sign-in and billing service): what a bundle grants.
using System.Collections.Generic;

namespace PlayFab.ClientModels
{
    public class CatalogItemBundleInfo
    {
        public Dictionary<string, uint> BundledVirtualCurrencies;
    }
}
