namespace NortaTec.Adventures.Data.DataPersistance.Interfaces
{
    /// <summary>
    /// The version and the two root folders the data is read from and written to.
    /// </summary>
    public interface IBaseDataPersistanceSystem
    {
        string ApplicationVersion { get; }
        string PersistanceDataPath { get; }
        string StreamingDataPath { get; }
    }
}
