using NortaTec.Adventures.Data.DataPersistance;

namespace Assets.Utilities
{
    /// <summary>
    /// The app's file loader: the files under the Unity data paths, read and written by
    /// FileSystemDataLoader.
    /// </summary>
    public class UnityDataLoader : FileSystemDataLoader
    {
    }
}
