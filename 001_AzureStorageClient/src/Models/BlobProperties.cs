/*
 * Binds the Properties element of a blob entry for XmlSerializer; XmlElement names match the
 * service's hyphenated element names, and unmarked properties bind to elements with the property's
 * own name.
 */
using System.Xml.Serialization;

namespace AzureStorageClient.Models
{
    /// <summary>
    /// Dates are kept as the service sends them (RFC 1123 text).
    /// </summary>
    public class BlobProperties
    {
        [XmlElement("Creation-Time")]
        public string CreationTime { get; set; }
        [XmlElement("Last-Modified")]
        public string LastModified { get; set; }
        /// <summary>
        /// Unmarked, so it binds to an element named exactly Etag, as XML name matching is
        /// case-sensitive.
        /// </summary>
        public string Etag { get; set; }
        /// <summary>
        /// Parsed as a number into a long, which holds blob sizes beyond the int range.
        /// </summary>
        [XmlElement("Content-Length")]
        public long ContentLength { get; set; }
        [XmlElement("Content-Type")]
        public string ContentType { get; set; }
        [XmlElement("Content-MD5")]
        public string ContentMD5 { get; set; }
        [XmlElement("Content-Disposition")]
        public string ContentDisposition { get; set; }
        public string BlobType { get; set; }
        public string LeaseStatus { get; set; }
        public string LeaseState { get; set; }
    }
}
