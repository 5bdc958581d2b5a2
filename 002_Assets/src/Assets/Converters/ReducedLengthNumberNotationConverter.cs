/*
 * Shortens each number inside a bound value's text to a compact form with a k, M or B suffix,
 * adding "+" when digits were dropped, and keeps the text around it. The text is split and
 * processed recursively the same way as in NoScientificNotationConverter. Null passes through, and
 * ConvertToSource returns false.
 */
using System;
using System.Text.RegularExpressions;
using SimpleBind.DataBinding;
using UnityEngine.UI;

namespace Assets.Converters
{
    public class ReducedLengthNumberNotationConverter : IValueConverter
    {
        #region IValueConverter implementation
        public ReducedLengthNumberNotationConverter()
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
        /// The prefix group takes every non-digit character before the first digit. A minus sign
        /// therefore stays in the prefix and only the magnitude is shortened: "-5000" becomes
        /// "-5k".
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

            double.TryParse(scientificNotationNumber.ToString(), out num);
            string endNumber = string.Empty;
            if (scientificNotationNumber == string.Empty)
            {

            }
            else if (num < 1000)
            {
                // Below 1000 the parsed value is printed unchanged, including any fraction, so
                // 12.5 stays "12.5".
                endNumber = num.ToString();
            }
            else if (num < 1000000)
            {
                double flooredNum = 0;
                // From 1,000 to 9,999 one decimal is kept by flooring the hundreds and dividing by
                // ten. 1234 becomes 12.34, floored to 12 and shown as "1.2"; since 12 < 12.34 the
                // suffix is "k+". 1200 gives exactly "1.2k".
                if (num < 10000)
                {
                    num /= 100;
                    flooredNum = Math.Floor(num);
                    endNumber = (flooredNum / 10).ToString();
                }
                else
                {
                    // From 10,000 up only whole thousands remain: 25,000 shows as "25k" and 25,600
                    // as "25k+".
                    num /= 1000;
                    flooredNum = Math.Floor(num);
                    endNumber = flooredNum.ToString();
                }
                // The comparison uses the divided value, so any discarded remainder adds the "+",
                // even a fraction: 1200.5 gives "1.2k+".
                if (flooredNum < num)
                {
                    endNumber += "k+";
                }
                else
                {
                    endNumber += "k";
                }
            }
            else if (num < 1000000000)
            {
                double flooredNum = 0;
                // The millions band repeats the same scheme at a thousand times the scale:
                // 2,500,000 shows as "2.5M" and 12,345,678 as "12M+".
                if (num < 10000000)
                {
                    num /= 100000;
                    flooredNum = Math.Floor(num);
                    endNumber = (flooredNum / 10).ToString();
                }
                else
                {
                    num /= 1000000;
                    flooredNum = Math.Floor(num);
                    endNumber = flooredNum.ToString();
                }
                if (flooredNum < num)
                {
                    endNumber += "M+";
                }
                else
                {
                    endNumber += "M";
                }
            }
            else
            {
                double flooredNum = 0;
                // Same again for billions and beyond: 3,000,000,000 shows as "3B", a trillion as
                // "1000B".
                if (num < 10000000000)
                {
                    num /= 100000000;
                    flooredNum = Math.Floor(num);
                    endNumber = (flooredNum / 10).ToString();
                }
                else
                {
                    num /= 1000000000;
                    flooredNum = Math.Floor(num);
                    endNumber = flooredNum.ToString();
                }
                if (flooredNum < num)
                {
                    endNumber += "B+";
                }
                else
                {
                    endNumber += "B";
                }
            }
            return intro + endNumber + restOfItem;
        }
    }
}
