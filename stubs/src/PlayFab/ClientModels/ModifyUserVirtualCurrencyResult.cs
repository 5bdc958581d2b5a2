// Stand-in for PlayFab.ClientModels.ModifyUserVirtualCurrencyResult of the PlayFab client SDK (sign-in and billing service): the currency balance after a change.
namespace PlayFab.ClientModels
{
    public class ModifyUserVirtualCurrencyResult
    {
        public string VirtualCurrency;
        public int Balance;
    }
}
