// Stand-in for PlayFab.ClientModels.CatalogItem of the PlayFab client SDK (sign-in and billing service): one store item: prices per currency code, free-form JSON CustomData, bundle contents.
using System.Collections.Generic;

namespace PlayFab.ClientModels
{
    public class CatalogItem
    {
        public string ItemId;
        public string ItemClass;
        public string DisplayName;
        public string Description;
        public string CustomData;
        public Dictionary<string, uint> VirtualCurrencyPrices;
        public CatalogItemBundleInfo Bundle;
    }
}
