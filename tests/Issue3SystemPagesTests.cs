/*
 * Drives the System dialog's pages against ShowContent's static lists and checks the tables they
 * build. The constructor clears those lists, installs an mDNS mediator that resolves "host0",
 * seeds one system row and one header row, and builds a fresh dialog whose SystemViewData backs
 * the GPIB and SCPI tests. Pages are reached through their action values with Switch, and tables
 * are read as "|"-joined strings with Rows. The polling tests change the resolved host name every
 * 100 ms through ChangeHostNameUntil and only assert afterwards, so each can take up to its given
 * time.
 */
namespace Xsa.Presentation.Host.Tests
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Threading;

    using Agilent.Sa.SystemApplication;
    using Agilent.SA.BaseInst.ResourceCatalog;
    using Agilent.SA.InstInterfaces;
    using FrameworkCore.Lxi;
    using Keysight.SA.Data;
    using Keysight.XFramework.Presentation;
    using Xunit;

    /// <summary>The System page, the Show pages, the Licensing page and the system view data (issue 3).</summary>
    public class Issue3SystemPagesTests : IDisposable
    {
        private readonly UxaSystemDialogViewModel _dialog;
        private readonly SystemViewData _viewData;

        public Issue3SystemPagesTests()
        {
            InstrumentCore.RegisterServices();
            // The ShowContent lists are static and shared by every test, so rows that an earlier
            // test added would otherwise show up in this test's tables.
            foreach (var list in new[] { ShowContent.SystemInfo, ShowContent.HeaderInfo, ShowContent.LxiInfo, ShowContent.Hardware, ShowContent.SwSupportHeaderInfo })
            {
                list.Clear();
            }
            ShowContent.Licenses.Clear();
            ShowContent.SwSupport.Clear();
            ShowContent.MacAddress = null;
            // The host name starts as "host0"; ChangeHostNameUntil later writes "host1", "host2"
            // and so on to this instance to set off the header polling.
            MdnsMediatorShim.Instance = new MdnsMediator { ResolvedHostName = "host0" };
            // These two rows give the "Product|N9040B" and "Host|host0" header lines that the
            // tests expect.
            ShowContent.SystemInfo.Add(Row("Product", "N9040B"));
            ShowContent.HeaderInfo.Add(Row("Host", "host0"));

            // The view data is taken from this dialog, so the GPIB and SCPI tests read the values
            // of the dialog built here.
            _dialog = new TestHost().CreateSystemDialog();
            _viewData = (SystemViewData)_dialog.ViewData;
        }

        public void Dispose()
        {
            // Runs after each test, so each dialog is released before the next test builds its
            // own.
            _dialog.Dispose();
        }

        [Fact]
        public void System_page_is_named_System_and_switches_to_each_page_it_creates()
        {
            var main = TestHost.OpenPage<MainSystemPanelViewModel>(_dialog);

            Assert.Equal("System", main.Name.Value);
            Assert.Equal(main, _dialog.CurrentPage);
            // Each entry holds the action key on the main page, the type name of the page it opens
            // and that page's Name, in the order the main page is expected to create its children.
            var expected = new[]
            {
                new[] { "ShowSystem", "ShowSystemPanelViewModel", "SystemInformation" },
                new[] { "ShowHardware", "ShowHardwarePanelViewModel", "HardwareInformation" },
                new[] { "ShowSwSupport", "ShowSwSupportPanelViewModel", "SoftwareSupportInformation" },
                new[] { "ShowLxi", "ShowLxiPanelViewModel", "LxiInformation" },
                new[] { "ConfigureApplications", "ConfigureApplicationsPanelViewModel", "ConfigureApplications" },
            };
            Assert.Equal(expected.Select(e => e[1]), main.ChildViewModels.Select(c => c.GetType().Name));
            foreach (var e in expected)
            {
                // Every switch starts from the main page and must make the new page current, with
                // the main page as its parent.
                Switch(main, e[0]);
                var page = (ViewModelBase)_dialog.CurrentPage;
                Assert.Equal(e[1], page.GetType().Name);
                Assert.Same(main, page.Parent);
                Assert.Equal(e[2], page.Name.Value);
            }
        }

        [Fact]
        public void Show_System_opening_builds_the_full_header_and_the_licence_table_not_installed_first()
        {
            // B25 is installed twice, with versions 1.0 and 2.0, while PFR and EMC are not
            // installed and are given the version "x".
            AddLicense("B25", "Bandwidth", "1.0", true);
            AddLicense("PFR", "Precision", "x", false);
            AddLicense("B25", "Bandwidth", "2.0", true);
            AddLicense("EMC", "Emc", "x", false);
            var main = TestHost.OpenPage<MainSystemPanelViewModel>(_dialog);

            Switch(main, "ShowSystem");

            var page = (ViewModelBase)_dialog.CurrentPage;
            // The Show System header joins the SystemInfo row and the HeaderInfo row.
            Assert.Equal(new[] { "Product|N9040B", "Host|host0" }, Rows(page, "HardwareHeaderTable", "Column1", "Column2"));
            // Options that are not installed come first, with an empty version, and EMC comes
            // before PFR although it was added after it; a blank "||" row then separates them from
            // the installed B25 rows, which keep their order and versions.
            Assert.Equal(
                new[] { "EMC|Emc|", "PFR|Precision|", "||", "B25|Bandwidth|1.0", "B25|Bandwidth|2.0" },
                Rows(page, "LicenseTable", "Option", "OptionDescription", "OptionVersion"));
        }

        [Fact]
        public void Licensing_page_rebuilds_the_licence_table_on_each_opening_with_no_blank_row_for_one_group()
        {
            AddLicense("B25", "Bandwidth", "1.0", true);
            var page = TestHost.OpenPage<LicensingPanelViewModel>(_dialog);

            Assert.Equal("Licensing", page.Name.Value);
            // Only installed options are present, so there is one group and no blank separator
            // row.
            Assert.Equal(new[] { "B25|Bandwidth|1.0" }, Rows(page, "LicenseTable", "Option", "OptionDescription", "OptionVersion"));

            // Closing and activating again is expected to rebuild the table from the new license
            // list, without opening the page again.
            _dialog.Close();
            ShowContent.Licenses.Clear();
            AddLicense("PFR", "Precision", "3.0", false);
            _dialog.Activate();

            // PFR is not installed, so its version "3.0" is left out and the row ends empty.
            Assert.Equal(new[] { "PFR|Precision|" }, Rows(page, "LicenseTable", "Option", "OptionDescription", "OptionVersion"));
        }

        [Fact]
        public void Show_Hardware_activation_fills_the_eight_columns_under_a_system_only_header()
        {
            // The eight Column fields are expected to map in order to the eight HardwareTable
            // columns read below.
            ShowContent.Hardware.Add(new ShowContent.RowData
            {
                Column1 = "RF", Column2 = "N9040-1", Column3 = "SN1", Column4 = "A", Column5 = "B", Column6 = "C", Column7 = "42", Column8 = "m",
            });
            var main = TestHost.OpenPage<MainSystemPanelViewModel>(_dialog);

            Switch(main, "ShowHardware");

            var page = (ViewModelBase)_dialog.CurrentPage;
            // Only the SystemInfo row appears: the HeaderInfo "Host" row is left out of the
            // hardware header.
            Assert.Equal(new[] { "Product|N9040B" }, Rows(page, "HardwareHeaderTable", "Column1", "Column2"));
            Assert.Equal(
                new[] { "RF|N9040-1|SN1|A|B|C|42|m" },
                Rows(page, "HardwareTable", "AssemblyName", "PartNumber", "SerialNumber", "MaterialRevision", "Revision", "OFRevision", "HwID", "Misc"));
        }

        [Fact]
        public void Software_support_rows_are_sorted_by_status_then_expiry_date_then_feature()
        {
            // The expected order puts the expired N9077 first although its date is the latest;
            // among the OK rows, 2024-06 comes before 2025-01, and the tie on 2025-01 is broken by
            // feature, N9054 before N9068.
            AddSupport("N9068", "2025-01", ShowContent.SwSupportStatusType.STATUS_OK);
            AddSupport("N9063", "2024-06", ShowContent.SwSupportStatusType.STATUS_OK);
            AddSupport("N9077", "2026-01", ShowContent.SwSupportStatusType.STATUS_EXPIRED);
            AddSupport("N9054", "2025-01", ShowContent.SwSupportStatusType.STATUS_OK);
            var main = TestHost.OpenPage<MainSystemPanelViewModel>(_dialog);
            Switch(main, "ShowSwSupport");
            var page = (ViewModelBase)_dialog.CurrentPage;

            // The page's Activated (which builds the table) also focuses its WPF view, so Mono cannot run it:
            // the table is built here through the page's own view data.
            var data = (SwSupportViewData)page.GetType().GetField("_swSupportViewData", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(page);
            data.BuildSwSupportTable();

            Assert.Equal(
                new[] { "N9077|2026-01|STATUS_EXPIRED", "N9063|2024-06|STATUS_OK", "N9054|2025-01|STATUS_OK", "N9068|2025-01|STATUS_OK" },
                Rows(page, "SoftwareSupportTable", "SwLicense", "SwSupportExpDate", "SwSupportStatus"));
        }

        [Fact]
        public void Header_polling_rebuilds_the_software_support_header_it_showed()
        {
            var main = TestHost.OpenPage<MainSystemPanelViewModel>(_dialog);
            Switch(main, "ShowSwSupport");
            var page = (ViewModelBase)_dialog.CurrentPage;
            // Built through the page's own view data, as its Activated (which Mono cannot run) builds it.
            var header = (StdHeaderViewData)page.GetType().GetField("_stdHeaderViewData", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(page);
            header.BuildSupportHeader();

            // This row is added after the header was built, so it can only appear through a
            // rebuild set off by a host name change.
            ShowContent.SwSupportHeaderInfo.Add(Row("Support", "2027-01"));
            // With 10000 ms the loop makes at most 100 host name changes; it stops as soon as the
            // header holds two rows.
            ChangeHostNameUntil(() => Rows(page, "HardwareHeaderTable", "Column1", "Column2").Length == 2, 10000);
            // Polling is turned off before the assertion so that no further rebuild runs while the
            // rows are read.
            header.PollMdnsStatus = false;
            // The support header is expected to hold the SystemInfo row and the support row, but
            // not the HeaderInfo "Host" row.
            Assert.Equal(new[] { "Product|N9040B", "Support|2027-01" }, Rows(page, "HardwareHeaderTable", "Column1", "Column2"));
        }

        [Fact]
        public void Show_LXI_opening_builds_header_and_lxi_rows_and_a_MAC_change_updates_only_the_MAC_row()
        {
            ShowContent.LxiInfo.Add(Row("IP", "10.0.0.2"));
            ShowContent.MacAddress = "00:11";
            var main = TestHost.OpenPage<MainSystemPanelViewModel>(_dialog);
            Switch(main, "ShowLxi");
            var page = (ViewModelBase)_dialog.CurrentPage;
            var table = (LocalDataTable)page.Values["HardwareHeaderTable"];
            int resets = 0;
            // Counts only the "Rows" notifications, which are raised when the table's rows are
            // replaced.
            table.PropertyChanged += (s, e) => resets += e.PropertyName == "Rows" ? 1 : 0;

            // The LXI header is the SystemInfo row, then the LXI rows, then a MAC row labelled
            // with SystemContent.MacAddress.
            Assert.Equal(new[] { "Product|N9040B", "IP|10.0.0.2", SystemContent.MacAddress + "|00:11" }, Rows(page, "HardwareHeaderTable", "Column1", "Column2"));

            ShowContent.MacAddress = "00:22";
            // Assigning the same MAC address twice must give one "Rows" notification in all, as
            // checked below.
            ShowContent.MacAddress = "00:22";

            Assert.Equal(new[] { "Product|N9040B", "IP|10.0.0.2", SystemContent.MacAddress + "|00:22" }, Rows(page, "HardwareHeaderTable", "Column1", "Column2"));
            Assert.Equal(1, resets);
        }

        [Fact]
        public void Header_polling_rebuilds_the_header_on_a_host_name_change_and_stops_when_turned_off()
        {
            var main = TestHost.OpenPage<MainSystemPanelViewModel>(_dialog);
            Switch(main, "ShowSystem");
            var page = (ViewModelBase)_dialog.CurrentPage;
            var table = (LocalDataTable)page.Values["HardwareHeaderTable"];

            // Closing the dialog leaves the page, which turns polling off: a host name change no longer rebuilds the header.
            _dialog.Close();
            ShowContent.HeaderInfo.Add(Row("Service", "svc"));
            // With polling off, 1500 ms gives 15 host name changes, and the header must stay at
            // the two seeded rows.
            ChangeHostNameUntil(() => table.RowCount == 3, 1500);
            Assert.Equal(2, table.RowCount);

            // Opening the page again builds the header and turns polling on.
            Run(() => _dialog.Activate());
            Assert.Equal(3, table.RowCount);
            ShowContent.HeaderInfo.Add(Row("Service2", "svc2"));
            // Polling is on again, so one of up to 100 host name changes is expected to rebuild
            // the header with the new row.
            ChangeHostNameUntil(() => table.RowCount == 4, 10000);
            Assert.Equal(4, table.RowCount);
        }

        [Fact]
        public void GpibCombined_reads_address_and_controller_state_and_follows_both_parameters()
        {
            var combined = (ComputedValue<string>)_viewData["GpibCombined"];
            int changes = 0;
            combined.PropertyChanged += (s, e) => changes += e.PropertyName == "Value" ? 1 : 0;

            // The combined value is the GPIB address, then ", ", then the controller state; 18 and
            // disabled are the defaults the test expects.
            Assert.Equal("18, Controller Disabled", combined.Value);

            ((IIntParameter)_viewData.Data["GPIB Address"]).Value = 7;
            ((IBooleanParameter)_viewData.Data["GPIB Controller Enabled"]).Value = true;

            Assert.Equal("7, Controller Enabled", combined.Value);
            // Each of the two parameter changes must raise exactly one Value notification.
            Assert.Equal(2, changes);
        }

        [Fact]
        public void Scpi_labels_show_the_session_ports_falling_back_to_5023_and_5025()
        {
            // Without session info the labels fall back to 5023 for Telnet and 5025 for the
            // socket; the label is the format key, a space and the port.
            Assert.Equal("ScpiTelnetPortFormat 5023", _viewData["ScpiTelnet"].Label);
            Assert.Equal("ScpiSocketPortFormat 5025", _viewData["ScpiSocket"].Label);

            var server = (ScpiServer)InstrumentServiceProvider.GetService<IScpiServer>();
            // The labels must follow the new session ports with no other call; the HiSLIP device
            // number does not appear in either label.
            server.SessionInfo = new SessionInfo { TelnetPort = 6023, SocketPort = 6025, HiSlipDeviceNumber = 3 };

            Assert.Equal("ScpiTelnetPortFormat 6023", _viewData["ScpiTelnet"].Label);
            Assert.Equal("ScpiSocketPortFormat 6025", _viewData["ScpiSocket"].Label);
        }

        private static void Switch(ViewModelBase page, string action)
        {
            // The value under the action key must be an ActionValue, or the cast throws.
            Run(((ActionValue)page.Values[action]).Execute);
        }

        /// <summary>
        /// Show System and software support focus their WPF view in Activated, which Mono cannot load;
        /// the page switch and the page's Opening have run by then.
        /// </summary>
        private static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (FileNotFoundException e)
            {
                // Only a missing PresentationFramework is tolerated; a missing file of any other
                // assembly fails this assertion, and any other exception goes to the test.
                Assert.Contains("PresentationFramework", e.Message);
            }
        }

        private static void ChangeHostNameUntil(Func<bool> done, int milliseconds)
        {
            // The loop makes at most milliseconds / 100 changes, 15 for 1500, writing "host1" to
            // "host15", each unlike the previous name, with 100 ms between them; it stops early
            // once done is true and asserts nothing itself.
            for (int i = 1; i <= milliseconds / 100 && !done(); i++)
            {
                MdnsMediatorShim.Instance.ResolvedHostName = "host" + i;
                Thread.Sleep(100);
            }
        }

        private static string[] Rows(ViewModelBase page, string tableName, params string[] columns)
        {
            var table = (LocalDataTable)page.Values[tableName];
            // Each row's cells are joined in the order of the given columns; a row with Column1
            // "Product" and Column2 "N9040B" gives "Product|N9040B", and an empty row over three
            // columns gives "||".
            return Enumerable.Range(0, table.RowCount).Select(r => string.Join("|", columns.Select(c => table.GetCell(r, c)))).ToArray();
        }

        private static ShowContent.RowData Row(string label, string value)
        {
            return new ShowContent.RowData { Column1 = label, Column2 = value };
        }

        private static void AddLicense(string option, string description, string version, bool installed)
        {
            ShowContent.Licenses.Add(new ShowContent.LicenseInfo { Option = option, Description = description, Version = version, Installed = installed });
        }

        private static void AddSupport(string feature, string date, ShowContent.SwSupportStatusType status)
        {
            // The feature also serves as the description, so the tests need give only one name per
            // row.
            ShowContent.SwSupport.Add(new ShowContent.SwSupportInfo { Feature = feature, Description = feature, VersionDateText = date, SupportStatus = status });
        }
    }
}
