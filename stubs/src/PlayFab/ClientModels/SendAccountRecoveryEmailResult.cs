// Stand-in for PlayFab.ClientModels.SendAccountRecoveryEmailResult of the PlayFab client SDK (sign-in and billing service): the recovery e-mail was sent.
namespace PlayFab.ClientModels
{
    public class SendAccountRecoveryEmailResult
    {
    }
}
