/*
 * Plain data pair of a CloudDataPathType and the path string it qualifies.
 */
using NortaTec.Adventures.Data.CloudDataManagement.Utils;

namespace NortaTec.Adventures.Data.CloudDataManagement.Models
{
    public class CloudDataPath
    {
        public CloudDataPathType PathType;
        public string Path;
    }
}
