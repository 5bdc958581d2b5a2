// Stand-in for PlayFab.ClientModels.GetTitleDataRequest of the PlayFab client SDK (sign-in and billing service): title-wide key/value settings; null Keys means all.
using System.Collections.Generic;

namespace PlayFab.ClientModels
{
    public class GetTitleDataRequest
    {
        public List<string> Keys;
    }
}
