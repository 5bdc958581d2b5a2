// Stand-in for PlayFab.PlayFabError of the PlayFab client SDK (sign-in and billing service): the
// error handed to a call's error callback.
namespace PlayFab
{
    public class PlayFabError
    {
        public string Error;
        public string ErrorMessage;

        public string GenerateErrorReport()
        {
            return Error + ": " + ErrorMessage;
        }
    }
}
