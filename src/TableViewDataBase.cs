/*
 * Base for table-backed view data: a derived class fills _data, defines columns in AddColumns and
 * calls FireDataChanged after changing rows. Either constructor ends in AddTable, which ties the
 * table's row count to Count, gives it the change notifier, adds it as a value and then asks the
 * derived class for its columns. FireDataChanged sends a reset through that notifier on the
 * dispatcher thread.
 */
using System;
using System.Collections.Generic;
using Keysight.XFramework.Common;
using Keysight.XFramework.Presentation;
using Agilent.SA.Utils;
using System.Collections.Specialized;

namespace Xsa.Presentation.Host
{
    public abstract class TableViewDataBase<TData> : ViewData
    {
        protected List<TData> _data { get; private set; }

        protected LocalDataTable _table { get; private set; }
        protected string _tableName { get; private set; }

        private readonly LocalDataTable.TableCollectionChangedNotifier _tableCollectionChangedNotifier = new LocalDataTable.TableCollectionChangedNotifier();

        #region Constructor
        public TableViewDataBase(ServiceContext serviceContext, string tableName) : base(serviceContext)
        {
            _data = new List<TData>();
            _tableName = tableName;
            _table = null;
            // AddColumns is called from this base constructor, so a derived override runs before
            // the derived constructor body and must not rely on fields that body sets.
            AddTable();
        }

        public TableViewDataBase(ServiceContext serviceContext, LocalDataTable table)
            : base(serviceContext)
        {
            // Past the assert, a null table would still fail at table.Name.
            AssertUtil.DebugAssert(GetType().Name, table != null, "This constructor requires that table not be null!");
            _data = new List<TData>();
            _table = table;
            _tableName = table.Name;
            AddTable();
        }

        private void AddTable()
        {
            if (_table == null)
            {
                _table = new LocalDataTable(_tableName);
            }
            // Count is virtual, so a derived class can change the row total the table reports.
            _table.RowCountFunction = Count;
            _table.ModelCollectionChangedNotifier = DataChangedNotifier;
            AddValue(_table);
            AddColumns(_table);
        }
        #endregion Constructor

        protected abstract void AddColumns(LocalDataTable table);


        #region TableViewData methods

        public virtual int Count()
        {
            return _data.Count;
        }
        #endregion TableViewData methods

        #region INotifyCollectionChanged members

        public INotifyCollectionChanged DataChangedNotifier
        {
            get
            {
                return _tableCollectionChangedNotifier;
            }
        }

        protected void FireDataChanged()
        {
            if (this.Dispatcher.CheckAccess())
            {
                _tableCollectionChangedNotifier.Reset();
            }
            else
            {
                // From another thread the reset is queued and runs later on the dispatcher; _data
                // has already changed by the time it runs.
                this.Dispatcher.BeginInvoke(
                    (Action)(() =>
                        {
                            _tableCollectionChangedNotifier.Reset();
                        }));
            }
        }
        #endregion INotifyCollectionChanged members
    }
}
