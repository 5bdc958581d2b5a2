// Stand-in for PlayFab.ClientModels.ModifyUserVirtualCurrencyResult of the PlayFab client SDK (sign-in and billing service): the currency balance after a change.
namespace PlayFab.ClientModels
{
    public class ModifyUserVirtualCurrencyResult
    {
        public string PlayFabId;
        public string VirtualCurrency;
        public int BalanceChange;
        public int Balance;
    }
}
