/*
 * Sorts round processors by ascending Priority. Null entries sort after all non-null ones, and two
 * nulls compare as equal.
 */
using System.Collections.Generic;
using NortaTec.Adventures.Systems.Combat.Interfaces;

namespace NortaTec.Adventures.Systems.Combat.RoundProcessors
{
    public class CombatRoundProcessorComparer : IComparer<ICombatRoundProcessor>
    {
        public int Compare(ICombatRoundProcessor x, ICombatRoundProcessor y)
        {
            if (x == null)
                return (y == null) ? 0 : 1;
            else if (y == null)
                return -1;
            return x.Priority.CompareTo(y.Priority);
        }
    }
}
