// Stand-in for PlayFab.ClientModels.LoginResult of the PlayFab client SDK (sign-in and billing service): the signed-in player.
namespace PlayFab.ClientModels
{
    public class LoginResult
    {
        public string PlayFabId;
        public string SessionTicket;
    }
}
