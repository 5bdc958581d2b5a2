// Stand-in for PlayFab.ClientModels.LoginWithEmailAddressRequest of the PlayFab client SDK (sign-in and billing service): signs in with the e-mail and password added to the account.
namespace PlayFab.ClientModels
{
    public class LoginWithEmailAddressRequest
    {
        public string Email;
        public string Password;
    }
}
