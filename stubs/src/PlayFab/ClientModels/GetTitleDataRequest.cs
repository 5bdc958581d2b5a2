// Stand-in for PlayFab.ClientModels.GetTitleDataRequest of the PlayFab client SDK (sign-in and billing service): title-wide key/value settings.
namespace PlayFab.ClientModels
{
    public class GetTitleDataRequest
    {
    }
}
