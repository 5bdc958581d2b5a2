/*
 * Provides an in-place random shuffle for any IList and returns the same list so calls can chain.
 */
using System;
using System.Collections.Generic;

namespace NortaTec.Core.Extentions
{
    public static class ListExtentions
    {
        /// <summary>
        /// Shuffles the list in place (Fisher-Yates) and returns it.
        /// </summary>
        public static IList<T> Shuffle<T>(this IList<T> list)
        {
            if (list == null)
            {
                return null;
            }
            // Each position i takes an index from 0 to i inclusive, so lists of zero or one item
            // come back unchanged.
            for (int i = list.Count - 1; i > 0; i--)
            {
                int j = Random.Shared.Next(i + 1);
                T swap = list[i];
                list[i] = list[j];
                list[j] = swap;
            }
            return list;
        }
    }
}
