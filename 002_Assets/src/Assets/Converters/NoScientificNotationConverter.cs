/*
 * Rewrites each number written in exponent form inside a bound value's text as a plain decimal and
 * keeps the surrounding text. Null passes through unchanged, and ConvertToSource always returns
 * false.
 */
using System;
using System.Text.RegularExpressions;
using SimpleBind.DataBinding;
using UnityEngine.UI;

namespace Assets.Converters
{
    public class NoScientificNotationConverter : IValueConverter
    {
        #region IValueConverter implementation
        public NoScientificNotationConverter()
        {

        }
        public object ConvertToTarget(object value, Type targetType, object parameter)
        {
            if (value == null)
            {
                return value;
            }
            String scientificNotationNumber = value.ToString();
            if (scientificNotationNumber == string.Empty || scientificNotationNumber == null)
            {
                return scientificNotationNumber;
            }
            return ProcessString(scientificNotationNumber);
        }
        public object ConvertToSource(object value, Type sourceType, object parameter)
        {
            return false;
        }
        #endregion
        /// <summary>
        /// Splits the text into a non-digit prefix, one numeric run and the remainder, then
        /// recurses on the remainder so each number is handled in turn. For "1e3 and 2.5E-2", "1e3"
        /// parses to 1000 and the recursive call turns " and 2.5E-2" into " and 0.025", giving
        /// "1000 and 0.025".
        /// </summary>
        private string ProcessString(string toProcess)
        {
            double num = 0;
            if (toProcess == string.Empty)
            {
                return toProcess;
            }

            Match match = Regex.Match(toProcess, @"([^\d]*)(\d*\.?\d*[eE]?[+-]?\d*)(.*)", RegexOptions.Singleline);
            if (match.Groups.Count < 1)
            {
                return toProcess;
            }
            var intro = match.Groups[1].Captures[0].Value;
            var scientificNotationNumber = match.Groups[2].Captures[0].Value;
            var restOfItem = match.Groups[3].Captures[0].Value;
            if (restOfItem != string.Empty)
            {
                restOfItem = ProcessString(restOfItem);
            }

            // Both the parse and the ToString below use the current culture. A run that does not
            // parse, such as "1e", leaves num at 0 and prints "0".
            double.TryParse(scientificNotationNumber.ToString(), out num);
            string endNumber = string.Empty;
            if (scientificNotationNumber == string.Empty)
            {

            }
            else
            {
                endNumber = num.ToString();
            }
            return intro + endNumber + restOfItem;
        }
    }
}
