/*
 * Looks up an int in a bound string-to-int dictionary, using the binding parameter as the key;
 * conversion back is not supported.
 */
using System.Collections.Generic;
using SimpleBind.DataBinding;

namespace Assets.Converters
{
    public class ArrayKeyToValueConverter : IValueConverter
    {
        #region IValueConverter implementation

        public object ConvertToTarget(object value, System.Type targetType, object parameter)
        {
            string key = parameter as string;
            var arr = value as IDictionary<string, int>;

            // A missing key, a non-string parameter or a value that is not an IDictionary<string,
            // int> all yield 0 rather than null, so a numeric target always gets an int.
            if (string.IsNullOrEmpty(key) || arr == null)
            {
                return 0;
            }

            int v;
            if (arr.TryGetValue(key, out v))
            {
                return v;
            }

            return 0;
        }

        public object ConvertToSource(object value, System.Type sourceType, object parameter)
        {
            return null;
        }

        #endregion
    }
}
