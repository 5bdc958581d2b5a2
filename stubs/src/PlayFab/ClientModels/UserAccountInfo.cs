// Stand-in for PlayFab.ClientModels.UserAccountInfo of the PlayFab client SDK (sign-in and billing service): the account's ids, username, title and private info.
namespace PlayFab.ClientModels
{
    public class UserAccountInfo
    {
        public string PlayFabId;
        public string Username;
        public UserTitleInfo TitleInfo;
        public UserPrivateAccountInfo PrivateInfo;
    }
}
