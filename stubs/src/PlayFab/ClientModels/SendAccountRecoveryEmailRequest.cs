// Stand-in for PlayFab.ClientModels.SendAccountRecoveryEmailRequest of the PlayFab client SDK (sign-in and billing service): asks for a password reset mail.
namespace PlayFab.ClientModels
{
    public class SendAccountRecoveryEmailRequest
    {
        public string Email;
        public string TitleId;
    }
}
