// Stand-in for the UI framework's local result tables (Keysight.XFramework.Presentation): a table value
// whose row count and cells come from functions, one per column.
namespace Keysight.XFramework.Presentation
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Linq;

    public class TableResultColumn
    {
        public TableResultColumn(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        // The cell of a row.
        public Func<int, object> GetFunction { get; set; }

        public Func<string> LabelFunction { get; set; }

        public string Label
        {
            get { return LabelFunction == null ? null : LabelFunction(); }
        }

        public bool CanUserSort { get; set; }
    }

    // A table kept in a view model's Values under its name.
    public class LocalDataTable : ValueBase
    {
        private readonly List<TableResultColumn> m_columns = new List<TableResultColumn>();
        private INotifyCollectionChanged m_notifier;

        public LocalDataTable(string name)
            : base(name)
        {
        }

        public string Name
        {
            get { return Key; }
        }

        public Func<int> RowCountFunction { get; set; }

        // Raises Reset when the rows have changed; the table then notifies "Rows".
        public INotifyCollectionChanged ModelCollectionChangedNotifier
        {
            get
            {
                return m_notifier;
            }
            set
            {
                if (m_notifier != null)
                {
                    m_notifier.CollectionChanged -= OnModelCollectionChanged;
                }
                m_notifier = value;
                if (m_notifier != null)
                {
                    m_notifier.CollectionChanged += OnModelCollectionChanged;
                }
            }
        }

        public ReadOnlyCollection<TableResultColumn> Columns
        {
            get { return m_columns.AsReadOnly(); }
        }

        public int RowCount
        {
            get { return RowCountFunction == null ? 0 : RowCountFunction(); }
        }

        public void AddColumn(TableResultColumn column)
        {
            m_columns.Add(column);
            NotifyOfPropertyChange("Columns");
        }

        // The cell of a row (as shown) in a column, through the column's GetFunction.
        public object GetCell(int row, string columnName)
        {
            TableResultColumn column = m_columns.FirstOrDefault(c => c.Name == columnName);
            if (column == null)
            {
                throw new ArgumentException(string.Format("The table '{0}' has no column '{1}'.", Name, columnName), "columnName");
            }
            return column.GetFunction(ModelRow(row));
        }

        // The row of the model shown at the given row; the same one unless the table is sorted.
        protected virtual int ModelRow(int row)
        {
            return row;
        }

        private void OnModelCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            NotifyOfPropertyChange("Rows");
        }

        // Lets a view model tell the table's views to read all rows again.
        public class TableCollectionChangedNotifier : INotifyCollectionChanged
        {
            public event NotifyCollectionChangedEventHandler CollectionChanged;

            public void Reset()
            {
                NotifyCollectionChangedEventHandler handler = CollectionChanged;
                if (handler != null)
                {
                    handler(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                }
            }
        }
    }

    // A table whose rows are shown ordered by the cells of one column (compared as IComparable).
    public class SortableLocalDataTable : LocalDataTable
    {
        private string m_sortColumn;

        public SortableLocalDataTable(string name)
            : base(name)
        {
            SortAscending = true;
        }

        public string InitialSortColumn { get; set; }

        // The column the rows are ordered by; InitialSortColumn until another one is chosen.
        public string SortColumn
        {
            get { return m_sortColumn ?? InitialSortColumn; }
            set { m_sortColumn = value; NotifyOfPropertyChange("Rows"); }
        }

        public bool SortAscending { get; set; }

        protected override int ModelRow(int row)
        {
            TableResultColumn column = Columns.FirstOrDefault(c => c.Name == SortColumn);
            if (column == null)
            {
                return row;
            }
            IEnumerable<int> rows = Enumerable.Range(0, RowCount);
            IComparer<object> comparer = Comparer<object>.Default;
            List<int> order = SortAscending
                ? rows.OrderBy(r => column.GetFunction(r), comparer).ToList()
                : rows.OrderByDescending(r => column.GetFunction(r), comparer).ToList();
            return order[row];
        }
    }
}
