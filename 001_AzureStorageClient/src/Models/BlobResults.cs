using System.Collections.Generic;
using System.Xml.Serialization;

namespace AzureStorageClient.Models
{
    /// <summary>
    /// The List Blobs reply. Only the first page is read; NextMarker is not followed.
    /// </summary>
    [XmlRoot("EnumerationResults")]
    public class BlobResults
    {
        [XmlAttribute("ServiceEndpoint")]
        public string ServiceEndpoint { get; set; }

        [XmlAttribute("ContainerName")]
        public string ContainerName { get; set; }

        public string Prefix { get; set; }
        public string Marker { get; set; }
        public string MaxResults { get; set; }
        public string Delimiter { get; set; }
        public string NextMarker { get; set; }

        [XmlArray("Blobs"), XmlArrayItem("Blob")]
        public List<BlobResult> Blobs { get; set; }
    }
}
