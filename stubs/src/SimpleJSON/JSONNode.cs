// Stand-in for SimpleJSON.JSONNode (a small JSON library), read-only, backed by System.Text.Json.
// A missing key gives a node whose Value is "".
using System.Text.Json;

namespace SimpleJSON
{
    public class JSONNode
    {
        private static readonly JsonDocumentOptions m_options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };

        private readonly JsonElement? m_element;

        private JSONNode(JsonElement? element)
        {
            m_element = element;
        }

        public static JSONNode Parse(string aJSON)
        {
            using (JsonDocument document = JsonDocument.Parse(aJSON, m_options))
            {
                return new JSONNode(document.RootElement.Clone());
            }
        }

        public JSONNode this[string aKey]
        {
            get
            {
                JsonElement child;
                if (m_element.HasValue && m_element.Value.ValueKind == JsonValueKind.Object && m_element.Value.TryGetProperty(aKey, out child))
                {
                    return new JSONNode(child);
                }
                return new JSONNode(null);
            }
        }

        /// <summary>A string's text, a number's or literal's JSON text; "" for a missing key, an object or an array.</summary>
        public string Value
        {
            get
            {
                if (!m_element.HasValue)
                {
                    return string.Empty;
                }
                switch (m_element.Value.ValueKind)
                {
                    case JsonValueKind.String:
                        return m_element.Value.GetString();
                    case JsonValueKind.Object:
                    case JsonValueKind.Array:
                        return string.Empty;
                    default:
                        return m_element.Value.GetRawText();
                }
            }
        }
    }
}
