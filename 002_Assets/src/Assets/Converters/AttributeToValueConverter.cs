/*
 * Reads one AdventureAttribute from a bound string-keyed dictionary, using the binding parameter
 * as the key, and returns its value for display. A missing key, parameter or dictionary gives 0,
 * and conversion back is not supported.
 */
using System;
using SimpleBind.DataBinding;
using System.Collections.Generic;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureEnums;

namespace Assets.Converters
{
    public class AttributeToValueConverter : IValueConverter
    {
        #region IValueConverter implementation

        public object ConvertToTarget(object value, Type targetType, object parameter)
        {
            string key = parameter as string;
            var arr = value as IDictionary<string, AdventureAttribute>;

            if (string.IsNullOrEmpty(key) || arr == null)
            {
                return 0;
            }

            AdventureAttribute v;
            if (arr.TryGetValue(key, out v))
            {
                // Attributes whose definition declares a Boolean value type come back as bool,
                // where any Value above zero is true. Attributes without a definition, or with
                // another value type, return Value unchanged.
                if (v.AttributeDefinition != null && v.AttributeDefinition.ValueType == AdventureAttributeValueType.Boolean)
                {
                    return v.Value > 0;
                }

                return v.Value;
            }

            return 0;
        }

        public object ConvertToSource(object value, Type sourceType, object parameter)
        {
            return null;
        }

        #endregion
    }
}
