// Stand-in for PlayFab.ClientModels.UserTitleInfo of the PlayFab client SDK (sign-in and billing service): the account's name in this title.
namespace PlayFab.ClientModels
{
    public class UserTitleInfo
    {
        public string DisplayName;
    }
}
