using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace TelbeLor.Domain
{
    public static class CollectionExtensions
    {
        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> items)
        {
            return new ObservableCollection<T>(items);
        }

        /// <summary>
        /// Inserts the item at the index and returns the same collection.
        /// </summary>
        public static ObservableCollection<T> AddInPosition<T>(this ObservableCollection<T> items, T item, int index)
        {
            items.Insert(index, item);
            return items;
        }
    }
}
