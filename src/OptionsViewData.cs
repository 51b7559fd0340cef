/*
 * Fills a three-column license table with one row per option: first the options that are not
 * installed, with no version, then one blank spacer row, then the installed options with their
 * version. BuildLicenseTable asks ShowContent for two SortedLists, turns each entry into a
 * LicensedItem in _data and then fires a reset. The column getters read _data by row index. Rows
 * come out in each list's key order, since a SortedList enumerates its keys sorted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Agilent.SA.InstInterfaces;
using Keysight.XFramework.Common;
using Keysight.XFramework.Presentation;
using Agilent.SA.Application.ResourceCatalog;

namespace Xsa.Presentation.Host
{
    public class OptionsViewData : TableViewDataBase<OptionsViewData.LicensedItem>
    {
        #region Constructor
        /// <summary>
        /// The name "LicenseTable" goes to the base constructor, which creates the table and calls
        /// AddColumns before this constructor's body runs.
        /// </summary>
        public OptionsViewData(ServiceContext serviceContext)
            : base(serviceContext, "LicenseTable")
        {
        }
        #endregion Constructor

        #region TableViewData methods
        protected override void AddColumns(LocalDataTable table)
        {
            // Each column's GetFunction maps a row index to one LicensedItem field; the base gives
            // the table Count as its row total, so indexes stay below _data.Count.
            table.AddColumn(new TableResultColumn("Option") { GetFunction = GetLicenseOptionItem, LabelFunction = SoftpanelResources.Methods.Option });
            table.AddColumn(new TableResultColumn("OptionDescription") { GetFunction = GetLicenseOptionNameItem, LabelFunction = SoftpanelResources.Methods.NameDescription });
            table.AddColumn(new TableResultColumn("OptionVersion") { GetFunction = GetLicenseOptionVersionItem, LabelFunction = SoftpanelResources.Methods.OptionVersion });
        }

        /// <summary>
        /// Builds the license table.
        /// </summary>
        public void BuildLicenseTable()
        {
            // Clearing first makes every call rebuild the table from scratch instead of appending
            // to the rows of the previous call.
            _data.Clear();
            Agilent.Sa.SystemApplication.ShowContent content = new Agilent.Sa.SystemApplication.ShowContent();
            System.Collections.SortedList installed, notInstalled;
            content.GetLicenseInfo(out installed, out notInstalled);
            // firstOne records whether the spacer is still owed: it starts true, meaning no
            // spacer, when nothing is upgradable. With 2 upgradable and 3 installed options, _data
            // ends with 6 rows: 2, a blank, then 3.
            bool firstOne = notInstalled.Count == 0;

            // populate the data item list with options that can be upgraded.
            IEnumerator keys = notInstalled.Keys.GetEnumerator();
            while (keys.MoveNext())	// Enumerate through all not installed licenses
            {
                LicensedItem item = new LicensedItem();
                string tempString = keys.Current as string;
                // Only the text before the first colon is kept as the option shown, so a key "A:B"
                // is displayed as "A"; a key with no colon is shown whole.
                var parts = tempString.Split(':');
                string key = parts[0];
                Agilent.Sa.SystemApplication.ShowContent.LicenseInfo info =
                    notInstalled[keys.Current] as
                    Agilent.Sa.SystemApplication.ShowContent.LicenseInfo;
                item.Option = key;
                item.NameDesc = info.Description;
                // Options that are not installed have no version to show.
                item.OptionVer = String.Empty;

                _data.Add(item);
            }
            
            // populate the data item list with options that are licensed.
            IEnumerator keys2 = installed.Keys.GetEnumerator();
            while (keys2.MoveNext())	// Enumerate through all installed licenses.
            {
                LicensedItem item = new LicensedItem();
                string tempString = keys2.Current as string;
                var parts = tempString.Split(':');
                string key = parts[0];
                Agilent.Sa.SystemApplication.ShowContent.LicenseInfo info =
                    installed[keys2.Current] as
                    Agilent.Sa.SystemApplication.ShowContent.LicenseInfo;
                // The spacer is added once, just before the first installed row, and only when
                // upgradable rows came before it; if installed is empty, no spacer is added at
                // all.
                if (!firstOne)
                {
                    _data.Add(new LicensedItem());	// Put a line space between upgradable and installed.
                    firstOne = true;
                }
                item.Option = key;
                item.NameDesc = info.Description;
                item.OptionVer = info.Version;

                _data.Add(item);
            }
            // The reset is sent only after all rows are in place, so the table is refreshed once
            // per build.
            FireDataChanged();
        } // BuildLicenseTable()

        private object GetLicenseOptionItem(int index)
        {
            return _data[index].Option;
        }

        private object GetLicenseOptionNameItem(int index)
        {
            return _data[index].NameDesc;
        }

        private object GetLicenseOptionVersionItem(int index)
        {
            return _data[index].OptionVer;
        }
        #endregion TableViewData methods

        #region LicensedItem class
        public class LicensedItem
        {
            #region Properties
            public string Option { get; set; }

            public string NameDesc { get; set; }

            public string OptionVer { get; set; }
            #endregion Properties

            #region constructors
            /// <summary>
            /// Empty strings rather than null, so the blank spacer row shows empty cells.
            /// </summary>
            public LicensedItem()
            {
                this.Option = String.Empty;
                this.NameDesc = String.Empty;
                this.OptionVer = String.Empty;
            }
            #endregion constructors

            public override string ToString()
            {
                // Example: Option "A", NameDesc "B" and an empty OptionVer give "A, 'B', ".
                return String.Format("{0}, '{1}', {2}", Option, NameDesc, OptionVer);
            }
        }
        #endregion LicensedItemClass
    }
}
