// Stand-in for PlayFab.ClientModels.PurchaseItemRequest of the PlayFab client SDK (sign-in and billing service): buys a catalog item at its price in one currency.
namespace PlayFab.ClientModels
{
    public class PurchaseItemRequest
    {
        public string ItemId;
        public string VirtualCurrency;
        public int Price;
    }
}
