// Stand-in for PlayFab.ClientModels.StoreItem of the PlayFab client SDK (sign-in and billing service): an item of a store, with its store prices.
using System.Collections.Generic;

namespace PlayFab.ClientModels
{
    public class StoreItem
    {
        public string ItemId;
        public Dictionary<string, uint> VirtualCurrencyPrices;
        public string CustomData;
    }
}
