// Stand-in for UnityEngine.WWW (Unity's older web request). The fetch starts in the constructor on
// a worker thread, so isDone turns true without any frame being run; a coroutine may yield it.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW
    {
        private volatile bool m_isDone;
        private WebFetch.Result m_result;

        public WWW(string url)
        {
            Start(url, "GET", null, null);
        }

        /// <summary>Posts the form's fields, URL-encoded.</summary>
        public WWW(string url, WWWForm form)
        {
            Start(url, "POST", form.Encode(), "application/x-www-form-urlencoded");
        }

        public bool isDone
        {
            get { return m_isDone; }
        }

        /// <summary>A new texture sized from the downloaded image.</summary>
        public Texture2D texture
        {
            get
            {
                var texture = new Texture2D(2, 2);
                LoadImageIntoTexture(texture);
                return texture;
            }
        }

        public void LoadImageIntoTexture(Texture2D texture)
        {
            if (m_isDone && m_result.Body != null)
            {
                texture.LoadImage(m_result.Body);
            }
        }

        private void Start(string url, string method, byte[] body, string contentType)
        {
            Task.Run(async () =>
            {
                m_result = await WebFetch.Fetch(url, method, new KeyValuePair<string, string>[0], body, contentType).ConfigureAwait(false);
                m_isDone = true;
            });
        }
    }
}
