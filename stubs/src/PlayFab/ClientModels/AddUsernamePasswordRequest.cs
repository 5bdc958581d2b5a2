// Stand-in for PlayFab.ClientModels.AddUsernamePasswordRequest of the PlayFab client SDK (sign-in and billing service): adds a username, e-mail and password to the signed-in account.
namespace PlayFab.ClientModels
{
    public class AddUsernamePasswordRequest
    {
        public string Username;
        public string Password;
        public string Email;
    }
}
