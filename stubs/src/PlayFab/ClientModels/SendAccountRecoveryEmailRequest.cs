// Stand-in for PlayFab.ClientModels.SendAccountRecoveryEmailRequest of the PlayFab client SDK (sign-in and billing service): asks for the account recovery e-mail of an account.
namespace PlayFab.ClientModels
{
    public class SendAccountRecoveryEmailRequest
    {
        public string Email;
    }
}
