// Stand-in for PlayFab.ClientModels.LoginWithCustomIDRequest of the PlayFab client SDK (sign-in and billing service): signs in with a device-chosen id.
namespace PlayFab.ClientModels
{
    public class LoginWithCustomIDRequest
    {
        public string CustomId;
        public bool? CreateAccount;
    }
}
