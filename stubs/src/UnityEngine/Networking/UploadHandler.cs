// Stand-in for UnityEngine.Networking.UploadHandler: the body a request sends.
namespace UnityEngine.Networking
{
    public class UploadHandler
    {
        internal byte[] m_data;

        public byte[] data
        {
            get { return m_data; }
        }

        public string contentType { get; set; }
    }
}
