using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Instrument.Shared;
using Keysight.XFramework.Common;
using Keysight.XFramework.Presentation;
using Keysight.Ccl.Api.Lxi;
using FrameworkCore.Lxi;


namespace Xsa.Presentation.Host
{
    /// <summary>
    /// Two-column header table; it can also poll mDNS settings in the background and rebuild itself
    /// when they change.
    /// </summary>
    public class StdHeaderViewData : TableViewDataBase<Agilent.Sa.SystemApplication.ShowContent.RowData>
    {
        public const string Column1Name = "Column1";
        public const string Column2Name = "Column2";

        #region Properties
        private bool _onlySysInfo = false;
        protected Agilent.Sa.SystemApplication.ShowContent content;

        /// <summary>
        /// 0 means stopped, 1 means polling requested, 2 means the polling loop is running.
        /// </summary>
        private int _pollingForMdnsChanges = 0;

        /// <summary>
        /// True once BuildSupportHeader built the header, so polling rebuilds that header.
        /// </summary>
        private bool _supportHeader = false;
        #endregion Properties

        #region Constructor
        public StdHeaderViewData(ServiceContext serviceContext, bool onlySysInfo = false)
            : base(serviceContext, "HardwareHeaderTable")
        {
            _onlySysInfo = onlySysInfo;
            content = new Agilent.Sa.SystemApplication.ShowContent();
        }
        #endregion Constructor

        #region TableViewData methods

        protected override void AddColumns(LocalDataTable table)
        {
            table.AddColumn(new TableResultColumn(Column1Name) { GetFunction = GetHeaderItem1 });
            table.AddColumn(new TableResultColumn(Column2Name) { GetFunction = GetHeaderItem2 });
        }

        /// <summary>
        /// builds the std header on the page.
        /// </summary>
        public virtual void BuildHeader()
        {
            // ShowContent is recreated here if a subclass has cleared it.
            if (content == null)
            {
                content = new Agilent.Sa.SystemApplication.ShowContent();
            }
            _data.Clear();
            _supportHeader = false;

            Agilent.Sa.SystemApplication.ShowContent.ContentData item = content.CreateStandardHeader(_onlySysInfo);
            _data.AddRange(item.ToList());
            // Building the header also turns polling on; with the system-info-only flag the setter
            // forces it off.
            PollMdnsStatus = true;
            FireDataChanged();
        }

        /// <summary>
        /// builds the software support header on the page.
        /// </summary>
        public virtual void BuildSupportHeader()
        {
            if (content == null)
            {
                content = new Agilent.Sa.SystemApplication.ShowContent();
            }
            
            _data.Clear();
            _supportHeader = true;

            Agilent.Sa.SystemApplication.ShowContent.ContentData item = content.CreateSwSupportHeader();
            _data.AddRange(item.ToList());
            PollMdnsStatus = true;
            FireDataChanged();
        }

        /// <summary>
        /// Set to true to have this model poll to check for mDNS changes.
        /// The model builds the header if changes occur.
        /// </summary>
        public bool PollMdnsStatus
        {
            get
            {
                // Values 1 and 2 both count as polling.
                return (_pollingForMdnsChanges != 0);
            }

            // Setting true starts at most one loop, because only the 0 to 1 change starts a task;
            // setting false lets the loop end at its next check.
            set
            {
                // Don't allow this if we aren't showing LXI information
                // as we will only poll with lxi data.
                if (!_onlySysInfo)
                {
                    if (value)
                    {
                        // The swap from 0 to 1 succeeds for only one caller, so concurrent callers
                        // cannot start a second task.
                        int oldVal = Interlocked.CompareExchange(ref _pollingForMdnsChanges, 1, 0);
                        if (oldVal == 0)
                        {
                            System.Threading.Tasks.Task.Factory.StartNew(PollForMdnsChanges);
                        }
                    }
                    else
                    {
                        Interlocked.Exchange(ref _pollingForMdnsChanges, 0);
                    }
                }
                else
                {
                    Interlocked.Exchange(ref _pollingForMdnsChanges, 0);
                }
            }
        }

        // Watches the mDNS settings and rebuilds the header
        // when they change.
        private void PollForMdnsChanges()
        {
            // The loop claims the flag by moving it from 1 to 2; if polling was cancelled first,
            // the flag is not 1 and the task exits.
            int oldVal = Interlocked.CompareExchange(
                ref _pollingForMdnsChanges,
                2,
                1);
            if (oldVal != 1)
                return;

            DiagRuntimeIntervalTimer IntervalTimer = new DiagRuntimeIntervalTimer(
                    "Polling for mDNS state changes",
                    DiagRuntimeCategory.TIME);
            try
            {
                MdnsMediator mdns = MdnsMediatorShim.Instance;
                // Without a mediator, polling is turned off and no loop runs.
                if (mdns == null)
                {
                    PollMdnsStatus = false;
                    return;
                }
                bool oldMdnsState = mdns.MdnsEnabled;
                string oldHostName = mdns.ResolvedHostName;
                string oldInstanceName = mdns.ResolvedServiceName;
                // The loop wakes every 50 ms so it stops quickly, but it reads the mDNS values
                // only every 500 ms.
                DateTime nextCheck = DateTime.Now.AddMilliseconds(500);
                
                while (PollMdnsStatus)
                {
                    System.Threading.Thread.Sleep(50);
                    if (DateTime.Now >= nextCheck)
                    {
                        nextCheck = DateTime.Now.AddMilliseconds(500);

                        bool headerNeedsUpdate = false;

                        // Rebuild the header when the mDNS state or
                        // the resolved names have changed.
                        if (mdns.MdnsEnabled != oldMdnsState)
                        {
                            oldMdnsState = mdns.MdnsEnabled;
                            // Flipping a switch might require header updates, so update.
                            headerNeedsUpdate = true;
                        }
                        if (oldHostName != mdns.ResolvedHostName)
                        {
                            oldHostName = mdns.ResolvedHostName;
                            // If the host name changes refresh the header.
                            headerNeedsUpdate = true;
                        }
                        if (oldInstanceName != mdns.ResolvedServiceName)
                        {
                            oldInstanceName = mdns.ResolvedServiceName;
                            // Resolved names are shown so refresh the header.
                            headerNeedsUpdate = true;
                        }

                        if (headerNeedsUpdate)
                        {
                            // The header shown is built again from this background thread;
                            // FireDataChanged passes the view reset to the dispatcher.
                            if (_supportHeader)
                                BuildSupportHeader();
                            else
                                BuildHeader();
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Do nothing
            }
            finally
            {
                // Exit gracefully
                Interlocked.Exchange(ref _pollingForMdnsChanges, 0);
                // The flag is reset to 0 here even after an exception, so a later request to poll
                // can start a new loop.
                IntervalTimer.Stop(@"Polling stopped");
            }
        }

        private object GetHeaderItem1(int index)
        {
            return _data[index].Column1;
        }

        private object GetHeaderItem2(int index)
        {
            return _data[index].Column2;
        }

        /// <summary>
        /// Detaching ends the background loop at its next check.
        /// </summary>
        public override void Detach()
        {
            base.Detach();
            // Stop us from polling for changes in LXI
            PollMdnsStatus = false;
        }
        #endregion TableViewData methods
    }
}
