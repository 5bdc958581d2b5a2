using System.Collections.Generic;

namespace Assets.Utilities
{
    public static class DictionaryExtensions
    {
        /// <summary>
        /// The value for key, or an empty string when the dictionary is null (e.g. title data
        /// before login) or has no such key.
        /// </summary>
        public static string GetOrEmpty(this IDictionary<string, string> dictionary, string key)
        {
            string value;
            if (dictionary != null && dictionary.TryGetValue(key, out value) && value != null)
            {
                return value;
            }
            return string.Empty;
        }
    }
}
