// Stand-in for UnityEngine.SystemInfo: describes this headless host.
using System;

namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string deviceModel
        {
            // Fixed text, unlike Unity's device model.
            get { return "Headless stand-in"; }
        }

        public static string deviceUniqueIdentifier
        {
            get { return "headless-" + Environment.MachineName; }
        }
    }
}
