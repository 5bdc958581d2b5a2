// Stand-in for UnityEngine.WWWForm: form fields for a WWW post.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class WWWForm
    {
        private readonly List<KeyValuePair<string, string>> m_fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            m_fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }

        internal byte[] Encode()
        {
            var text = new StringBuilder();
            foreach (KeyValuePair<string, string> field in m_fields)
            {
                if (text.Length > 0)
                {
                    text.Append('&');
                }
                text.Append(Uri.EscapeDataString(field.Key)).Append('=').Append(Uri.EscapeDataString(field.Value ?? string.Empty));
            }
            return Encoding.UTF8.GetBytes(text.ToString());
        }
    }
}
