// Stand-in for UnityEngine.Networking.DownloadHandler: the received body (null until the request ends).
using System.Text;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal volatile byte[] m_data;

        public byte[] data
        {
            get { return m_data; }
        }

        /// <summary>The body as UTF-8 text.</summary>
        public string text
        {
            get { return m_data == null ? null : Encoding.UTF8.GetString(m_data); }
        }
    }
}
