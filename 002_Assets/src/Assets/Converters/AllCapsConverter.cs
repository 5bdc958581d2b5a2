/*
 * Upper-cases a bound string for display using the current culture. Null, empty or non-string
 * values become an empty string, and ConvertToSource returns null, so nothing converts back.
 */
using System;
using SimpleBind.DataBinding;
using UnityEngine;

namespace Assets.Converters
{
    public class AllCapsConverter : IValueConverter
    {
        #region IValueConverter implementation

        public object ConvertToTarget(object value, Type targetType, object parameter)
        {
            string text = value as string;

            if (string.IsNullOrEmpty(text))
            {
                return String.Empty;
            }

            return text.ToUpper();
        }

        public object ConvertToSource(object value, Type sourceType, object parameter)
        {
            return null;
        }

        #endregion
    }
}
