using System;

namespace NortaTec.Adventures.Data.DataPersistance.Interfaces
{
    /// <summary>
    /// Reads and writes the text of data files.
    /// </summary>
    public interface IDataLoader
    {
        string LoadFileAsString(string filename);
        void SaveStringToFile(string filename, string data);
        void AppendStringToFile(string filename, string data);
        string[] GetFileList(string path, string searchPattern);
        DateTime GetLastWriteTimeUtc(string path);
    }
}
