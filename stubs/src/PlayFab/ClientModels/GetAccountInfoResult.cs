// Stand-in for PlayFab.ClientModels.GetAccountInfoResult of the PlayFab client SDK (sign-in and billing service): the account's details.
namespace PlayFab.ClientModels
{
    public class GetAccountInfoResult
    {
        public UserAccountInfo AccountInfo;
    }
}
