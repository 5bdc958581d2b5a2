// Stand-in for PlayFab.ClientModels.AddUsernamePasswordResult of the PlayFab client SDK (sign-in and billing service): the username added.
namespace PlayFab.ClientModels
{
    public class AddUsernamePasswordResult
    {
        public string Username;
    }
}
