/*
 * Turns a ListSortDescriptionCollection into an ordered array of PropertyComparer<T> objects and
 * compares two items by trying them in turn, so each later sort key only breaks ties left by
 * earlier ones. The array is built once in the constructor, in the collection's order. Its first
 * entry gives the primary property and direction; with no sorts these are null and ascending.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;

namespace BcfAdmin
{
    public sealed class PropertyComparerCollection<T> : IComparer<T>
    {

        private readonly ListSortDescriptionCollection sorts;
        private readonly PropertyComparer<T>[] comparers;
        public ListSortDescriptionCollection Sorts
        {
            get { return sorts; }
        }
        public PropertyComparerCollection(ListSortDescriptionCollection sorts)
        {
            if (sorts == null) throw new ArgumentNullException("sorts");
            this.sorts = sorts;
            List<PropertyComparer<T>> primary = new List<PropertyComparer<T>>();
            foreach (ListSortDescription item in sorts)
            {
                primary.Add(new PropertyComparer<T>(
                    item.PropertyDescriptor,
                    item.SortDirection == ListSortDirection.Descending));
            }

            this.comparers = primary.ToArray();
        }
        public PropertyDescriptor PrimaryProperty
        {
            get { return comparers.Length == 0 ? null : comparers[0].Property; }
        }
        public ListSortDirection PrimaryDirection
        {
            get
            {
                return comparers.Length == 0 ? ListSortDirection.Ascending :
                    (comparers[0].Descending ? ListSortDirection.Descending : ListSortDirection.Ascending);
            }
        }
        int IComparer<T>.Compare(T x, T y)
        {
            // With no comparers the loop never runs and any two items compare equal.
            int result = 0;
            // usually just one (the loop is to cover ties not otherwise handled)
            for (int i = 0; i < comparers.Length; i++)
            {
                result = comparers[i].Compare(x, y);
                // A nonzero result from an earlier key is final; later keys are not consulted.
                if (result != 0) break;
            }
            return result;
        }
    }
}
