/*
 * Shows a data dictionary as a two-column key/value table on a dialog page. On each activation,
 * BuildState refills the shared _content list and FireDataChanged resets the table's notifier so
 * the view reads the rows again. The table gets its row count and cell text from GetRows, GetKey
 * and GetValue, and all three index into _content. Derived pages override BuildState and use
 * AddContent to flatten an IDataDictionary into sorted entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Keysight.SA.Data;

using Agilent.SA.InstInterfaces;

using Keysight.XFramework.Presentation;
using Keysight.XFramework.Common;

namespace Xsa.Presentation.Host
{
    internal class DataDictionaryViewModel : DialogPageViewModelEx<IViewDataEx>
    {
        /// <summary>
        /// Immutable pair for one table row, filled only through the constructor.
        /// </summary>
        protected struct DataDictionaryEntry
        {
            string _key;
            string _value;

            public string Key
            {
                get { return _key; }
            }

            public string Value
            {
                get { return _value; }
            }

            public DataDictionaryEntry(string key, string val)
            {
                _key = key;
                _value = val;
            }
        }

        LocalDataTable.TableCollectionChangedNotifier _tableCollectionChangedNotifier = new LocalDataTable.TableCollectionChangedNotifier();
        /// <summary>
        /// Rows in display order; GetKey and GetValue index it directly, so a row index must be
        /// below Count.
        /// </summary>
        protected System.Collections.Generic.List<DataDictionaryEntry> _content = new System.Collections.Generic.List<DataDictionaryEntry>();

        public DataDictionaryViewModel(IViewDataEx viewData, IViewModel parent, Locator viewLocator, ServiceContext serviceContext)
            : base(viewData, parent, viewLocator, serviceContext)
        {
        }

        protected void Initialize()
        {
            base.Initialize();

            // The row count comes from GetRows each time it is asked for, so the table follows
            // whatever _content holds when it reads.
            LocalDataTable tblResults = new LocalDataTable("DataDictionaryContent") { RowCountFunction = GetRows };
            tblResults.ModelCollectionChangedNotifier = DataChangedNotifier;
            AddValue(tblResults);

            // Each column fetches its cell by row index, Key through GetKey and Value through
            // GetValue.
            tblResults.AddColumn(new TableResultColumn("Key") { GetFunction = GetKey });
            tblResults.AddColumn(new TableResultColumn("Value") { GetFunction = GetValue });
        }

        internal int GetRows()
        {
            return _content.Count;
        }

        internal string GetKey(int index)
        {
            return _content[index].Key;
        }

        internal string GetValue(int index)
        {
            return _content[index].Value;
        }

        protected override void Activated(object view)
        {
            base.Activated(view);

            // Rows are rebuilt before the change notice is sent, so the view reloads from the new
            // list rather than the old one.
            BuildState();

            FireDataChanged();
        }

        public System.Collections.Specialized.INotifyCollectionChanged DataChangedNotifier
        {
            get
            {
                return _tableCollectionChangedNotifier;
            }
        }

        protected void FireDataChanged()
        {
            // The reset has to run on the dispatcher thread; from any other thread it is queued
            // with BeginInvoke and runs later.
            if (this.Dispatcher.CheckAccess())
            {
                _tableCollectionChangedNotifier.Reset();
            }
            else
            {
                this.Dispatcher.BeginInvoke(
                    (Action)(() =>
                             {
                                 _tableCollectionChangedNotifier.Reset();
                             }));
            }
        }

        /// <summary>
        /// The base version only empties the rows, so the table stays empty unless a derived page
        /// adds entries after calling it.
        /// </summary>
        protected virtual void BuildState()
        {
            _content.Clear();
        }

        /// <summary>
        /// Returns a new list sorted by key and leaves _content alone; the caller decides what to
        /// do with the list.
        /// </summary>
        protected List<DataDictionaryEntry> AddContent(IDataDictionary data)
        {
            var list = new List<DataDictionaryEntry>();

            // The dictionary is walked through the non-generic IDictionary interface, so data has
            // to implement it as well.
            System.Collections.IDictionaryEnumerator iter = (data as System.Collections.IDictionary).GetEnumerator();
            while (iter.MoveNext())
            {
                // The value is tested against each parameter type in order, and the first match
                // adds its rows and continues. A value that implements several of these interfaces
                // is handled by the earliest one.
                INumericParameter numericItem = iter.Value as INumericParameter;
                if (numericItem != null)
                {
                    var entry = new DataDictionaryEntry(iter.Key as string, numericItem.FormattedValue);
                    list.Add(entry);
                    continue;
                }

                IEnumParameter enumItem = iter.Value as IEnumParameter;
                if (enumItem != null)
                {
                    // The enum is shown by its member name from Enum.ToString.
                    Enum currEnum = (Enum)enumItem.Value;
                    var entry = new DataDictionaryEntry(iter.Key as string, currEnum.ToString());
                    list.Add(entry);
                    continue;
                }

                // List parameters produce no row.
                IListParameter listItem = iter.Value as IListParameter;
                if (listItem != null)
                {
                    continue;
                }

                INumericParameterArray numericArrayItem = iter.Value as INumericParameterArray;
                if (numericArrayItem != null)
                {
                    for (int i = 0; i < numericArrayItem.Size; ++i)
                    {
                        // Each array element becomes its own row, keyed by name and index; a key
                        // Trace with Size 3 gives Trace[0], Trace[1] and Trace[2].
                        var entry = new DataDictionaryEntry((iter.Key as string) + "[" + i + "]", numericArrayItem[i].FormattedValue);
                        list.Add(entry);
                    }
                    continue;
                }

                IEnumParameterArray enumArrayItem = iter.Value as IEnumParameterArray;
                if (enumArrayItem != null)
                {
                    for (int i = 0; i < enumArrayItem.Size; ++i)
                    {
                        Enum currEnum = (Enum)enumArrayItem[i].Value;
                        var entry = new DataDictionaryEntry((iter.Key as string) + "[" + i + "]", currEnum.ToString());
                        list.Add(entry);
                    }
                    continue;
                }

                IListParameterArray listArrayItem = iter.Value as IListParameterArray;
                if (listArrayItem != null)
                {
                    continue;
                }

                // This is the last type tested: elements show their ToString text, and a value
                // that matches none of the types adds nothing.
                IParameterArray paramArray = iter.Value as IParameterArray;
                if (paramArray != null)
                {
                    for (int i = 0; i < paramArray.Size; ++i)
                    {
                        var entry = new DataDictionaryEntry((iter.Key as string) + "[" + i + "]", paramArray[i].ToString());
                        list.Add(entry);
                    }
                    continue;
                }
            }

            // Keys sort as strings, so Trace[10] comes before Trace[2] because '1' sorts before
            // '2'.
            return list.OrderBy(entry => entry.Key).ToList();
        }
    }
}
