// Stand-in for PlayFab.ClientModels.GetUserInventoryResult of the PlayFab client SDK (sign-in and billing service): the player's items and currency balances.
using System.Collections.Generic;

namespace PlayFab.ClientModels
{
    public class GetUserInventoryResult
    {
        public List<ItemInstance> Inventory;
        public Dictionary<string, int> VirtualCurrency;
    }
}
