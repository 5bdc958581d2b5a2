/*
 * Absolute-tolerance float comparisons: values within 0.0001 count as zero or equal, with the
 * bound exclusive.
 */
using System;

namespace NortaTec.Core.Extentions
{
    public static class FloatExtentions
    {
        private const float Epsilon = 0.0001f;

        public static bool EpsilonZero(this float value)
        {
            return Math.Abs(value) < Epsilon;
        }

        public static bool EpsilonEqual(this float value, float other)
        {
            // For example, 1.00005f and 1f are equal; 1.0002f and 1f are not.
            return Math.Abs(value - other) < Epsilon;
        }
    }
}
