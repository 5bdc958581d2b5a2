using System.IO;
using NortaTec.Adventures.Data.DataPersistance;

namespace Assets.Utilities
{
    /// <summary>
    /// The file loader of the app: files under the Unity data paths, read and written through
    /// FileSystemDataLoader.
    /// </summary>
    public class UnityDataLoader : FileSystemDataLoader
    {
        /// <summary>
        /// Callers pass an extension such as ".lua"; it is matched as "*.lua". A missing folder
        /// has no files.
        /// </summary>
        public override string[] GetFileList(string path, string searchPattern)
        {
            if (!Directory.Exists(path))
            {
                return new string[0];
            }
            return Directory.GetFiles(path, "*" + searchPattern);
        }
    }
}
