// Stand-in for PlayFab.ClientModels.UserPrivateAccountInfo of the PlayFab client SDK (sign-in and billing service): the account's e-mail.
namespace PlayFab.ClientModels
{
    public class UserPrivateAccountInfo
    {
        public string Email;
    }
}
