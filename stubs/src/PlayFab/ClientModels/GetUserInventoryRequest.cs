// Stand-in for PlayFab.ClientModels.GetUserInventoryRequest of the PlayFab client SDK (sign-in and billing service): the signed-in player's items and currencies.
namespace PlayFab.ClientModels
{
    public class GetUserInventoryRequest
    {
    }
}
