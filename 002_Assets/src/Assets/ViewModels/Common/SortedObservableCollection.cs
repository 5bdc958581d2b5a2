using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Assets.ViewModels.Common
{
    /// <summary>
    /// An observable list kept in the comparer's order: every item goes in after the items that
    /// sort before or equal to it.
    /// </summary>
    public class SortedObservableCollection<T> : ObservableCollection<T>
    {
        private readonly IComparer<T> m_comparer;

        public SortedObservableCollection(IComparer<T> comparer)
        {
            m_comparer = comparer;
        }

        protected override void InsertItem(int index, T item)
        {
            int sortedIndex = 0;
            while (sortedIndex < Count && m_comparer.Compare(this[sortedIndex], item) <= 0)
            {
                ++sortedIndex;
            }
            base.InsertItem(sortedIndex, item);
        }

        /// <summary>
        /// Moves an item whose sort key changed to its new place.
        /// </summary>
        public void Resort(T item)
        {
            if (Remove(item))
            {
                Add(item);
            }
        }
    }
}
