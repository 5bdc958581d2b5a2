using System.Xml.Serialization;

namespace AzureStorageClient.Models
{
    /// <summary>
    /// Dates are kept as the service sends them (RFC 1123 text).
    /// </summary>
    public class ContainerProperties
    {
        [XmlElement("Last-Modified")]
        public string LastModified { get; set; }
        public string Etag { get; set; }
        public string LeaseStatus { get; set; }
        public string LeaseState { get; set; }
        public string PublicAccess { get; set; }
    }
}
