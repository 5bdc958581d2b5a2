/*
 * Turns an XML string into a T with XmlSerializer.
 */
using System.IO;
using System.Xml.Serialization;

namespace AzureStorageClient.Shared
{
    public static class XMLHelper
    {
        public static T FromXml<T>(string xml)
        {
            var serializer = new XmlSerializer(typeof(T));
            // A leading byte-order mark, which decoded text can keep, is trimmed so the reader
            // starts at the XML itself.
            using (var reader = new StringReader(xml.TrimStart('\uFEFF')))
            {
                return (T)serializer.Deserialize(reader);
            }
        }
    }
}
