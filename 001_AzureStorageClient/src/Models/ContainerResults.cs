using System.Collections.Generic;
using System.Xml.Serialization;

namespace AzureStorageClient.Models
{
    /// <summary>
    /// The List Containers reply. Only the first page is read; NextMarker is not followed.
    /// </summary>
    [XmlRoot("EnumerationResults")]
    public class ContainerResults
    {
        [XmlAttribute("ServiceEndpoint")]
        public string ServiceEndpoint { get; set; }

        public string Prefix { get; set; }
        public string Marker { get; set; }
        public string MaxResults { get; set; }
        public string NextMarker { get; set; }

        [XmlArray("Containers"), XmlArrayItem("Container")]
        public List<ContainerResult> Containers { get; set; }
    }
}
