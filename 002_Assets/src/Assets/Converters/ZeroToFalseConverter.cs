/*
 * Maps a bound boxed int to true when it is non-zero. Any other value, including null or a long,
 * becomes false, and ConvertToSource returns null, so nothing converts back.
 */
using SimpleBind.DataBinding;
using System;


namespace Assets.Converters
{
    public class ZeroToFalseConverter : IValueConverter
    {
        #region IValueConverter implementation
        public ZeroToFalseConverter()
        {

        }

        public object ConvertToTarget(object value, Type targetType, object parameter)
        {
            if (value is int)
            {
                return (int)value != 0;
            }
            return false;
        }

        public object ConvertToSource(object value, Type sourceType, object parameter)
        {
            return null;
        }
        #endregion
    }
}
