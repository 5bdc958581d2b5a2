// Stand-in for PlayFab.ClientModels.GetAccountInfoRequest of the PlayFab client SDK (sign-in and billing service): the signed-in account's details.
namespace PlayFab.ClientModels
{
    public class GetAccountInfoRequest
    {
    }
}
