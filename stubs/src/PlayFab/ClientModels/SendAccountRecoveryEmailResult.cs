// Stand-in for PlayFab.ClientModels.SendAccountRecoveryEmailResult of the PlayFab client SDK (sign-in and billing service): no fields.
namespace PlayFab.ClientModels
{
    public class SendAccountRecoveryEmailResult
    {
    }
}
