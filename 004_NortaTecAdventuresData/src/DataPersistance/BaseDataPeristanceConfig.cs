/*
 * Holds the settings the persistence system reads: version, both data roots, and the core folder
 * and attribute file names.
 */
namespace NortaTec.Adventures.Data.DataPersistance
{
    public class BaseDataPeristanceConfig
    {
        public string ApplicationVersion;

        public string StreamingDataPath;
        public string PersistantDataPath;

        public string CoreFolderName = "Core";

        public string IpData = "IP_Data";
        public string AttributeDefinitionFileName = "AdventureAttributes.lua";
    }
}
