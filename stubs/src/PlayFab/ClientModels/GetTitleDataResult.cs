// Stand-in for PlayFab.ClientModels.GetTitleDataResult of the PlayFab client SDK (sign-in and billing service): title-wide key/value settings.
using System.Collections.Generic;

namespace PlayFab.ClientModels
{
    public class GetTitleDataResult
    {
        public Dictionary<string, string> Data;
    }
}
