using System.Collections.Generic;
using System.ComponentModel;

namespace BcfAdmin
{
    /// <summary>
    /// Binding list for the grids that sorts by one or more columns through
    /// PropertyComparerCollection.
    /// </summary>
    public class DataSourceList<T> : BindingList<T>
    {
        private PropertyComparerCollection<T> m_sorts;

        public T[] ToArray()
        {
            return new List<T>(Items).ToArray();
        }

        /// <summary>
        /// Sorts by each description in turn; the first decides, the next ones break ties.
        /// </summary>
        public void ApplySort(ListSortDescriptionCollection sorts)
        {
            m_sorts = new PropertyComparerCollection<T>(sorts);
            ((List<T>)Items).Sort(m_sorts);
            OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }

        protected override bool SupportsSortingCore
        {
            get { return true; }
        }

        protected override bool IsSortedCore
        {
            get { return m_sorts != null; }
        }

        protected override PropertyDescriptor SortPropertyCore
        {
            get { return m_sorts == null ? null : m_sorts.PrimaryProperty; }
        }

        protected override ListSortDirection SortDirectionCore
        {
            get { return m_sorts == null ? ListSortDirection.Ascending : m_sorts.PrimaryDirection; }
        }

        protected override void ApplySortCore(PropertyDescriptor prop, ListSortDirection direction)
        {
            ApplySort(new ListSortDescriptionCollection(new[] { new ListSortDescription(prop, direction) }));
        }

        protected override void RemoveSortCore()
        {
            m_sorts = null;
        }
    }

    /// <summary>
    /// Compares two items by one property; null sorts first when ascending.
    /// </summary>
    public class PropertyComparer<T> : IComparer<T>
    {
        public PropertyDescriptor Property { get; private set; }
        public bool Descending { get; private set; }

        public PropertyComparer(PropertyDescriptor property, bool descending)
        {
            Property = property;
            Descending = descending;
        }

        public int Compare(T x, T y)
        {
            int iResult = System.Collections.Comparer.Default.Compare(Property.GetValue(x), Property.GetValue(y));
            return Descending ? -iResult : iResult;
        }
    }
}
