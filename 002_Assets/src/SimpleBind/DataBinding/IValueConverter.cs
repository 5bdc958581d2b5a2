using System;

namespace SimpleBind.DataBinding
{
    /// <summary>
    /// Converts a bound value between the view model (source) and the view (target).
    /// </summary>
    public interface IValueConverter
    {
        object ConvertToTarget(object value, Type targetType, object parameter);

        object ConvertToSource(object value, Type sourceType, object parameter);
    }
}
