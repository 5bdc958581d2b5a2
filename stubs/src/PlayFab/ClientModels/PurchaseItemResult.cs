// Stand-in for PlayFab.ClientModels.PurchaseItemResult of the PlayFab client SDK (sign-in and billing service): the items granted by a purchase.
using System.Collections.Generic;

namespace PlayFab.ClientModels
{
    public class PurchaseItemResult
    {
        public List<ItemInstance> Items;
    }
}
