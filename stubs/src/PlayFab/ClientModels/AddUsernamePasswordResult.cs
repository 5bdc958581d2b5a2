// Stand-in for PlayFab.ClientModels.AddUsernamePasswordResult of the PlayFab client SDK (sign-in and billing service): a username was added.
namespace PlayFab.ClientModels
{
    public class AddUsernamePasswordResult
    {
    }
}
