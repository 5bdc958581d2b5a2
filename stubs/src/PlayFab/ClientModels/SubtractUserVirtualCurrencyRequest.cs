// Stand-in for PlayFab.ClientModels.SubtractUserVirtualCurrencyRequest of the PlayFab client SDK (sign-in and billing service): spends an amount of one currency.
namespace PlayFab.ClientModels
{
    public class SubtractUserVirtualCurrencyRequest
    {
        public string VirtualCurrency;
        public int Amount;
    }
}
