namespace Assets.Scripts.Models
{
    /// <summary>
    /// The build version, loaded as the "version" resource.
    /// </summary>
    public class VersionModel : UnityEngine.Object
    {
        public string Version;

        public string toVersionString()
        {
            return Version;
        }
    }
}
