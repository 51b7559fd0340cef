/*
 * Drives the System dialog's Alignments, Service and Diagnostics pages, and the Debug page reached
 * from Diagnostics, against the services the test host registers. Each test opens a page with
 * TestHost.OpenPage and runs its named ActionValue entries through Press and Go. It answers the
 * message boxes these raise with Answer. Results are checked through the alignment service's
 * recorded Calls, the dialog service's Shown list, the system data dictionary, and tables read
 * cell by cell with Rows. Work that finishes on another thread is awaited with WaitFor. Tests that
 * change a static setting build a second dialog afterwards, so the page they check is created
 * after the change.
 */
namespace Xsa.Presentation.Host.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;

    using Agilent.Sa.SystemApplication;
    using Agilent.SA.Application;
    using Agilent.SA.InstInterfaces;
    using Agilent.SA.SystemInternal;
    using Agilent.SA.Types;
    using Agilent.SA.Utils;
    using Keysight.SA.Data;
    using Keysight.SA.InstConfInterfaces;
    using Keysight.XFramework.Common;
    using Keysight.XFramework.Common.Infrastructure;
    using Keysight.XFramework.Presentation;
    using Keysight.XFramework.Presentation.Hosts;
    using Xunit;

    /// <summary>The Alignments, Service, Diagnostics and Debug pages of the System dialog.</summary>
    public class Issue5PagesTests
    {
        /// <summary>
        /// Cast to the concrete service so tests can read its Calls record, session flag and stored
        /// timebase value, and call its routines directly.
        /// </summary>
        private readonly AlignmentService _align;
        /// <summary>
        /// Stays null until the Dialog property is first read, so a test can seed data or static
        /// lists before the dialog and its pages exist.
        /// </summary>
        private SystemDialogViewModel _dialog;

        public Issue5PagesTests()
        {
            // Registers the services before any lookup below. xUnit creates a new instance for
            // each test, so this runs once per test.
            InstrumentCore.RegisterServices();
            _align = (AlignmentService)InstrumentServiceProvider.GetService<IAlignmentService>();
        }

        /// <summary>The System dialog as the host builds it, built on first use, after what a test sets up for its pages.</summary>
        private SystemDialogViewModel Dialog
        {
            // Built once per test; later reads return the same instance, which is why Go can read
            // CurrentPage here after any press.
            get { return _dialog ?? (_dialog = new TestHost().CreateSystemDialog()); }
        }

        private DialogService Dialogs
        {
            // Cast to the concrete dialog service to reach Shown, Show, IsShowing and
            // CloseAllPopups.
            get { return (DialogService)Dialog.DialogService; }
        }

        /// <summary>The system data dictionary, which the dialog's SystemViewData reads.</summary>
        private IDataDictionary Data
        {
            // Looked up on every read rather than kept in a field.
            get { return InstrumentServiceProvider.GetService<ISystemDataService>().DataDictionary; }
        }

        [Fact]
        public void Alignments_actions_switch_to_their_pages_and_the_page_hides_on_the_modular_family()
        {
            ViewModelBase alignments = TestHost.OpenPage<AlignmentsPanelViewModel>(Dialog);
            var targets = new Dictionary<string, string>
            {
                { "AutoAlignAction", "AutoAlignPanelViewModel" }, { "AlignNowAction", "AlignNowPanelViewModel" },
                { "AlignStatsAction", "ShowAlignStatsPanelViewModel" }, { "TimebaseDacAction", "TimebaseDacPanelViewModel" },
                { "AdvancedAction", "AdvancedPanelViewModel" },
            };
            // Every press starts from the first Alignments page object, even after the dialog has
            // moved to another page, and each must still switch to its target.
            foreach (var target in targets)
            {
                Assert.Equal(target.Value, Go(alignments, target.Key).GetType().Name);
            }
            // With the product family left at its default, the page is not hidden.
            Assert.False((bool)alignments.Values["HideInModularInstrument"].Value);

            LicenseUtil.InstrumentProductFamily = ProductFamilyEnum.N8400;
            // Setting the N8400 family and building a new dialog turns the flag to true.
            Assert.True((bool)TestHost.OpenPage<AlignmentsPanelViewModel>(new TestHost().CreateSystemDialog()).Values["HideInModularInstrument"].Value);
        }

        [Fact]
        public void Restore_align_defaults_asks_and_presets_the_alignment_settings_only_on_Yes()
        {
            ViewModelBase alignments = TestHost.OpenPage<AlignmentsPanelViewModel>(Dialog);
            var states = (StateManager)InstrumentServiceProvider.GetService<IStateManager>();
            // Starts from Off so that the Yes path can be seen to restore On.
            Data["Auto Align Type"].Value = AutoAlignType.Off;

            Press(alignments, "RestoreAlignDefaults");
            Answer(DialogButtons.No);
            // Gives a background preset time to appear before checking that the No answer started
            // none.
            Thread.Sleep(100);
            Assert.Empty(states.Presets);

            // Raises one box from the Auto Align page and one from the Alignments page. Answer
            // always closes the first box shown, so the two Yes answers close them in the order
            // they appeared.
            Press(Go(alignments, "AutoAlignAction"), "RestoreAlignDefaults");
            Press(alignments, "RestoreAlignDefaults");
            Answer(DialogButtons.Yes);
            Answer(DialogButtons.Yes);
            // Presets run off the test thread; wait until both have been recorded.
            WaitFor(() => states.Presets.Count == 2);
            Assert.Equal(2, states.Presets.Count(p => p == PresetType.Align));
            Assert.Equal(AutoAlignType.On, Data["Auto Align Type"].Value);
        }

        [Fact]
        public void Align_now_actions_start_their_alignments_and_close_the_popups()
        {
            ViewModelBase alignNow = Go(TestHost.OpenPage<AlignmentsPanelViewModel>(Dialog), "AlignNowAction");
            // Makes the external mixer action writable, so all four actions can start.
            Data["External Mixer Ready"].Value = true;
            foreach (string action in new[] { "AlignNowAll", "AlignNowAllButRf", "AlignNowRf", "AlignNowExtMixer" })
            {
                // A box is shown before each press so the empty Shown check proves the action
                // closed open popups.
                Dialogs.Show(new XMessageBox());
                Press(alignNow, action);
                Assert.Empty(Dialogs.Shown);
            }
            WaitFor(() => _align.Calls.Count == 4);
            // The alignments start asynchronously, so the record is sorted before comparing.
            Assert.Equal(new[] { "AlignAll", "AlignAllButRf", "AlignExtMixer", "AlignRf" }, _align.Calls.OrderBy(c => c));
        }

        [Fact]
        public void Align_now_external_mixer_follows_mixer_ready_and_hides_without_the_licence()
        {
            var extMixer = (ActionValue)Go(TestHost.OpenPage<AlignmentsPanelViewModel>(Dialog), "AlignNowAction").Values["AlignNowExtMixer"];
            // Without the mixer ready flag the action is read-only, and without the licence it is
            // hidden.
            Assert.True(extMixer.IsReadOnly);
            Assert.False(extMixer.IsVisible);
            // Running it while read-only must start nothing. The check after the sleep confirms no
            // call was recorded.
            extMixer.Execute();
            Data["External Mixer Ready"].Value = true;
            // Setting the flag makes the same action writable at once, without reopening the page.
            Assert.False(extMixer.IsReadOnly);
            Thread.Sleep(100);
            Assert.Empty(_align.Calls);

            IoUtils.ExtMixerIsLicensed = true;
            SystemDialogViewModel licensed = new TestHost().CreateSystemDialog();
            // Press and licensed.CurrentPage are used instead of Go, because Go reads the test's
            // own dialog, not this one.
            Press(TestHost.OpenPage<AlignmentsPanelViewModel>(licensed), "AlignNowAction");
            var alignNow = (ViewModelBase)licensed.CurrentPage;
            Assert.True(alignNow.Values["AlignNowExtMixer"].IsVisible);
            Assert.True(alignNow.Values["AlignNowExtMixerMessage"].IsVisible);
        }

        [Fact]
        public void Auto_align_lists_types_without_ext_mixer_and_warns_for_alert_modes_without_time()
        {
            ViewModelBase autoAlign = Go(TestHost.OpenPage<AlignmentsPanelViewModel>(Dialog), "AutoAlignAction");

            // Reads the list's member values in their listed order.
            var types = ((IEnumerable<EnumMemberInfo>)autoAlign.Values["AutoAlignTypeList"].Value).Select(m => m.Value);
            Assert.Equal(new object[] { AutoAlignType.All, AutoAlignType.Full, AutoAlignType.Partial, AutoAlignType.Off, AutoAlignType.On }, types);

            autoAlign.Values["Alert Mode"].Value = AlignAlertMode.Week;
            // A Week alert mode raises one warning whose message starts with that key.
            Assert.StartsWith("MsgAlignAlertWarn", Dialogs.Shown.OfType<XMessageBox>().Single().Message);
            // Clears the warning so the next check starts from an empty Shown list.
            Dialogs.CloseAllPopups();
            autoAlign.Values["Alert Mode"].Value = AlignAlertMode.TimeAndTemperature;
            Assert.Empty(Dialogs.Shown);
        }

        [Fact]
        public void Statistics_tables_hold_the_instruments_rows()
        {
            // These lists are static and outlive a test, so each is cleared before the rows are
            // added.
            ShowContent.AlignmentStats.Clear();
            ShowContent.AlignmentStats.Add(new ShowContent.RowData { Column1 = "Last align", Column2 = "10:00" });
            ShowContent.HardwareStats.Clear();
            ShowContent.HardwareStats.Add(new ShowContent.RowData { Column1 = "Temperature", Column2 = "41 C" });
            ShowContent.HardwareStats.Add(new ShowContent.RowData { Column1 = "Power-on hours", Column2 = "1200" });

            ViewModelBase alignStats = Go(TestHost.OpenPage<AlignmentsPanelViewModel>(Dialog), "AlignStatsAction");
            ViewModelBase hardwareStats = Go(TestHost.OpenPage<DiagnosticsPanelViewModel>(Dialog), "ShowHardwareStatistics");

            // Rows flattens cells row by row; one row with two columns gives two strings.
            Assert.Equal(new[] { "Last align", "10:00" }, Rows(alignStats, "AlignStatsTable", "Column1", "Column2"));
            Assert.Equal(new[] { "Temperature", "41 C", "Power-on hours", "1200" }, Rows(hardwareStats, "HardwareStatsTable", "Column1", "Column2"));
        }

        [Fact]
        public void Timebase_dac_shows_the_calibrated_value_in_calibration_mode_and_the_user_value_otherwise()
        {
            // Distinct values make it clear which one the page shows.
            Data["Timebase Calibrated Value"].Value = 100;
            Data["Timebase User Selected Value"].Value = 200;
            ValueBase current = Go(TestHost.OpenPage<AlignmentsPanelViewModel>(Dialog), "TimebaseDacAction").Values["CurrentDAC"];

            // The default mode shows the calibrated value, 100.
            Assert.Equal(100, current.Value);
            Data["Timebase DAC"].Value = AlignTimebaseMode.User;
            // After the switch to User mode, the same value object reads 200 without the page
            // being reopened.
            Assert.Equal(200, current.Value);
        }

        [Fact]
        public void Noise_floor_runs_only_on_OK_and_its_completion_stops_ticker_and_progress_once()
        {
            var advanced = (AdvancedPanelViewModel)Go(TestHost.OpenPage<AlignmentsPanelViewModel>(Dialog), "AdvancedAction");
            var shown = new List<bool>();
            // Records the progress bar state at each change notification, so the list shows when
            // the bar was shown and hidden.
            advanced.PropertyChanged += (s, e) => shown.Add(advanced.ShowProgressBar);

            Press(advanced, "CharacterizeNoiseFloor");
            // Cancel on the OK/Cancel box must start nothing; only the OK press below records a
            // call.
            Answer(DialogButtons.Cancel, DialogButtons.OkCancel);
            Press(advanced, "CharacterizeNoiseFloor");
            Answer(DialogButtons.Ok, DialogButtons.OkCancel);
            // One notification shows the bar when the run starts; the second hides it on
            // completion.
            WaitFor(() => shown.Count == 2);

            Assert.Equal(new[] { "CharacterizeNoiseFloor" }, _align.Calls);
            Assert.Equal(new[] { true, false }, shown);
            Assert.Equal(1, advanced.Values["NoiseFloorProgressValue"].Value);
            // Reads the private timer by reflection, using the Private flags declared below.
            var ticker = (System.Timers.Timer)advanced.GetType().GetField("_noiseFloorTicker", Private).GetValue(advanced);
            Assert.False(ticker.Enabled);
            // After completion the ticker is stopped and keeps its 6000 ms interval.
            Assert.Equal(6000, ticker.Interval);
            // A further alignment run on the service must not raise more notifications, so
            // completion is handled once.
            _align.AlignAll(null);
            Assert.Equal(2, shown.Count);
        }

        [Fact]
        public void Characterize_preselector_runs_and_closes_the_popups()
        {
            ViewModelBase advanced = Go(TestHost.OpenPage<AlignmentsPanelViewModel>(Dialog), "AdvancedAction");
            var box = new XMessageBox();
            Dialogs.Show(box);
            // Confirms the box is open, so the empty Shown list afterwards proves the action
            // closed it.
            Assert.True(Dialogs.IsShowing(box));
            Press(advanced, "CharacterizePreselector");
            Assert.Empty(Dialogs.Shown);
            WaitFor(() => _align.Calls.Contains("CharacterizePreselector"));
        }

        [Fact]
        public void Characterize_clock_Next_runs_both_steps_in_order_and_the_end_step_runs_once()
        {
            ViewModelBase clock = OpenClock();
            // The characterization is held while Next is pressed again: that press starts no second one.
            var running = new ManualResetEventSlim();
            // Blocks the completion event for up to five seconds, keeping the characterization
            // running while Next is pressed again.
            _align.AlignmentActivityCompleted += (s, e) => running.Wait(5000);
            Press(clock, "Next");
            WaitFor(() => _align.Calls.Contains("CharacterizeClockReferenceAlignment"));
            Press(clock, "Next");
            // Releases the held completion so the step can finish.
            running.Set();
            // The private flag turning false marks the characterization step as done; the next
            // Next then runs the end step.
            WaitFor(() => !(bool)clock.GetType().GetField("_charClockNeeded", Private).GetValue(clock));
            Press(clock, "Next");

            Assert.Empty(Dialogs.Shown);
            // Exactly three calls in this order: the second Next added no characterization and the
            // end ran once.
            Assert.Equal(new[] { "CharacterizeReferenceClock_Initialize", "CharacterizeClockReferenceAlignment", "CharacterizeReferenceClock_End" }, _align.Calls);
        }

        [Fact]
        public void Characterize_clock_left_before_the_end_ends_the_session_once()
        {
            ViewModelBase clock = OpenClock();
            // Switching away and then closing both leave the clock page. The record below shows
            // the end step ran only once between them.
            Dialog.SwitchPage(Dialog.Pages[0]);
            Dialog.Close();

            Assert.Equal(new[] { "CharacterizeReferenceClock_Initialize", "CharacterizeReferenceClock_End" }, _align.Calls);
            // The reference clock session is closed after leaving.
            Assert.False(_align.ReferenceClockSessionOpen);
        }

        [Fact]
        public void Service_refuses_the_passcode_keeping_its_controls_hidden()
        {
            var service = TestHost.OpenPage<ServicePanelViewModel>(Dialog);
            service.Values["Passcode"].Value = "secret";
            Press(service, "Login");

            // A wrong passcode shows the message keyed InvalidPasscodeMessage.
            Assert.Equal("InvalidPasscodeMessage", Dialogs.Shown.OfType<XMessageBox>().Single().Message);
            Assert.False(service.IsCustomerPermitted);
            // The login failed, so the service controls stay hidden and the passcode field stays
            // visible.
            Assert.True(service.IsPasscodeVisible);
        }

        [Fact]
        public void Service_timebase_dac_edit_asks_before_leaving_No_reverts_and_Save_stores_it()
        {
            ViewModelBase service = TestHost.OpenPage<ServicePanelViewModel>(Dialog);
            service.Values["Timebase Calibrated Temp Value"].Value = 300;
            Press(service, "ShowAlignments");
            // Yes on the unsaved-edit box keeps the Service page current.
            Answer(DialogButtons.Yes);
            Assert.Same(service, Dialog.CurrentPage);
            Press(service, "ShowAlignments");
            Answer(DialogButtons.No);
            // No puts the dictionary entry back to 8192 and lets the switch to the service
            // alignments page go ahead.
            Assert.Equal(8192, Data["Timebase Calibrated Temp Value"].Value);
            Assert.Equal("ServiceAlignPanelViewModel", Dialog.CurrentPage.GetType().Name);

            Dialog.SwitchPage(service);
            service.Values["Timebase Calibrated Temp Value"].Value = 400;
            // After Save there is nothing unsaved, so leaving asks nothing. The value reaches both
            // the service and the calibrated value entry.
            Press(service, "Save");
            Press(service, "ShowAlignments");
            Assert.Empty(Dialogs.Shown.OfType<XMessageBox>());
            Assert.Equal(400, _align.TimebaseDacCalibratedValue);
            Assert.Equal(400, Data["Timebase Calibrated Value"].Value);
        }

        [Fact]
        public void Service_alignments_run_their_six_routines_and_show_software_lists_the_rows()
        {
            ShowContent.Software.Clear();
            ShowContent.Software.Add(new ShowContent.RowData { Column1 = "SaHost.dll", Column2 = "1.2" });
            ViewModelBase service = TestHost.OpenPage<ServicePanelViewModel>(Dialog);
            ViewModelBase serviceAlign = Go(service, "ShowAlignments");
            foreach (string action in new[] { "ADC", "LO", "IF", "IFFlatness", "CurrentSystemGain", "LoPhaseNoise" })
            {
                Press(serviceAlign, action);
            }
            // The six routines start asynchronously; wait for all of them, then sort ordinally so
            // the order does not depend on culture.
            WaitFor(() => _align.Calls.Count == 6);
            Assert.Equal(new[] { "AlignAdc", "AlignIF", "AlignIFFlatness", "AlignLo", "AlignLoPhaseNoise", "AlignSystemGain" }, _align.Calls.OrderBy(c => c, StringComparer.Ordinal));

            ViewModelBase software = Go(service, "ShowSoftware");
            // The row has no description, and Convert.ToString turns a null or empty cell into an
            // empty string.
            Assert.Equal(new[] { "SaHost.dll", "1.2", "" }, Rows(software, "SoftwareAssemblyTable", "AssemblyName", "AssemblyVersion", "AssemblyDescription"));
        }

        [Fact]
        public void Diagnostics_reaches_hardware_statistics_and_debug_and_debug_reaches_its_pages()
        {
            ViewModelBase diagnostics = TestHost.OpenPage<DiagnosticsPanelViewModel>(Dialog);
            Assert.Equal("HardwareStatsPanelViewModel", Go(diagnostics, "ShowHardwareStatistics").GetType().Name);
            ViewModelBase debug = Go(diagnostics, "ShowDebug");
            Assert.Equal("DebugPanelViewModel", debug.GetType().Name);
            var targets = new Dictionary<string, string>
            {
                { "ShowBindingErrorList", "DiagnosticBindingErrorListViewModel" }, { "ShowObjectTracker", "DiagnosticObjectTrackerViewModel" },
                { "AutomatedFPTest", "AutomatedFPTestViewModel" }, { "MeasurementState", "MeasurementStateViewModel" }, { "SystemState", "SystemStateViewModel" },
            };
            // Each target is reached by pressing from the same Debug page object.
            foreach (var target in targets)
            {
                Assert.Equal(target.Value, Go(debug, target.Key).GetType().Name);
            }
        }

        [Fact]
        public void State_pages_list_parameters_sorted_with_array_elements_and_without_lists()
        {
            // Registers an SA application with one Swept measurement and loads it, so the current
            // application has a data dictionary to list.
            var container = (ApplicationContainer)InstrumentServiceProvider.GetService<IApplicationContainer>();
            var info = new ApplicationInfo("SA");
            info.MeasurementInfos.Add(new MeasurementInfo("Swept"));
            container.Add(info);
            container.LoadApplication("SA", "Swept");
            var appData = (DataDictionary)((InstrumentApplication)container.CurrentApplication).DataDictionary;
            appData.Add(new IntParameter("Span", 5));
            appData.Add(new IntArray("Atten", 10, 20));
            // Markers is a list parameter, which the state pages leave out. A list and an array
            // whose keys sort first are added to the system dictionary below.
            appData.Add(new ListParam("Markers"));
            ((DataDictionary)Data).Add(new ListParam("Aaa List"));
            ((DataDictionary)Data).Add(new IntArray("Aaa Array", 7));

            ViewModelBase debug = Go(TestHost.OpenPage<DiagnosticsPanelViewModel>(Dialog), "ShowDebug");
            // Rows yields key and value pairs, so even indexes hold keys.
            string[] measurement = Rows(Go(debug, "MeasurementState"), "DataDictionaryContent", "Key", "Value");
            string[] system = Rows(Go(debug, "SystemState"), "DataDictionaryContent", "Key", "Value");

            // Expected layout: an Application header row with the name, then Atten split into
            // Atten[0]=10 and Atten[1]=20, sorted before Span=5. Markers is missing, then a blank
            // row and a Measurement row with its name.
            Assert.Equal(new[] { "Application", "SA", "Atten[0]", "10", "Atten[1]", "20", "Span", "5", "", "", "Measurement", "Swept" }, measurement);
            // The System header has an empty value, and Aaa Array[0] comes first because its key
            // sorts before the others.
            Assert.Equal(new[] { "System", "", "Aaa Array[0]", "7" }, system.Take(4));
            // Takes the even cells, which are keys, and drops the header key so only parameter
            // keys remain.
            string[] keys = system.Where((s, i) => i % 2 == 0).Skip(1).ToArray();
            Assert.Equal(keys.OrderBy(k => k), keys);
            Assert.Contains("Timebase DAC", keys);
            Assert.DoesNotContain("Aaa List", keys);
        }

        [Fact]
        public void Object_tracker_shows_at_most_ten_rows_and_Dump_reports_it()
        {
            // Eleven objects of different types are tracked, so with AaTracked there are more
            // types than the ten rows shown.
            foreach (object o in new object[] { 1, 1L, 1.0, 1f, 'c', (byte)1, (short)1, true, 1m, new object(), "s" })
            {
                ObjectTracker.Track(o);
            }
            // Three instances are tracked and the first is marked disposed, giving the expected 2
            // alive, 3 created and 0 orphaned.
            var kept = new[] { new AaTracked(), new AaTracked(), new AaTracked() };
            foreach (AaTracked o in kept)
            {
                ObjectTracker.Track(o);
            }
            ObjectTracker.Disposed(kept[0]);
            // Clears earlier log entries so the Dump entry checked below comes from this press.
            MessageLogger.Instance.Clear();
            ViewModelBase debug = Go(TestHost.OpenPage<DiagnosticsPanelViewModel>(Dialog), "ShowDebug");
            ViewModelBase tracker = Go(debug, "ShowObjectTracker");
            Assert.Equal(10, ((LocalDataTable)tracker.Values["TrackedObjectTable"]).RowCount);
            string[] cells = Rows(tracker, "TrackedObjectTable", "ObjectType", "Alive", "Created", "Orphaned");
            // Finds the AaTracked cell and takes the four cells of its row.
            Assert.Equal(new[] { "AaTracked", "2", "3", "0" }, cells.Skip(Array.IndexOf(cells, "AaTracked")).Take(4));
            // Keeps the three instances reachable until the table has been read.
            GC.KeepAlive(kept);

            Press(debug, "Dump");
            // The dump's log message starts with "Object tracker" and names System.Decimal
            // followed by a comma.
            Assert.Contains(MessageLogger.Instance.Entries, e => e.Message.StartsWith("Object tracker") && e.Message.Contains("System.Decimal, "));
        }

        /// <summary>Advanced's clock page, opened. Its WPF image step (UpdateElements) cannot run under Mono and is followed through the code.</summary>
        private ViewModelBase OpenClock()
        {
            ViewModelBase advanced = Go(TestHost.OpenPage<AlignmentsPanelViewModel>(Dialog), "AdvancedAction");
            // The press throws from the image step, but by then the dialog has already switched,
            // so CurrentPage is the clock page.
            Assert.IsType<MissingMethodException>(Record.Exception(() => Press(advanced, "CharacterizeClock")));
            return (ViewModelBase)Dialog.CurrentPage;
        }

        /// <summary>
        /// Presses the action and returns whatever page the test's own Dialog has current
        /// afterwards.
        /// </summary>
        private ViewModelBase Go(ViewModelBase page, string action)
        {
            Press(page, action);
            return (ViewModelBase)Dialog.CurrentPage;
        }

        /// <summary>
        /// The cast throws if the entry is not an ActionValue; the action runs whichever page is
        /// current.
        /// </summary>
        private static void Press(ViewModelBase page, string action)
        {
            ((ActionValue)page.Values[action]).Execute();
        }

        private void Answer(DialogButtons answer, DialogButtons buttons = DialogButtons.YesNo)
        {
            // First throws if no message box is shown. When several are open, the earliest shown
            // is answered.
            XMessageBox box = Dialogs.Shown.OfType<XMessageBox>().First();
            // Fails the test if the box offers other buttons than expected; Yes/No is the default.
            Assert.Equal(buttons, box.Buttons);
            box.Close(answer);
        }

        private static string[] Rows(ViewModelBase page, string table, params string[] columns)
        {
            var t = (LocalDataTable)page.Values[table];
            // Row-major: two rows of two columns give r0c1, r0c2, r1c1, r1c2. Convert.ToString
            // turns a null cell into an empty string.
            return Enumerable.Range(0, t.RowCount).SelectMany(r => columns.Select(c => Convert.ToString(t.GetCell(r, c)))).ToArray();
        }

        private static void WaitFor(Func<bool> condition)
        {
            // Polls up to 500 times at 10 ms, about five seconds, stopping as soon as the
            // condition holds.
            for (int i = 0; i < 500 && !condition(); i++)
            {
                Thread.Sleep(10);
            }
            // Checks once more, so a condition that never became true fails here.
            Assert.True(condition());
        }

        /// <summary>
        /// Flags for reading private instance fields by reflection.
        /// </summary>
        private const System.Reflection.BindingFlags Private = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;

        /// <summary>
        /// A string parameter that also acts as a numeric array, which the state pages list as one
        /// row per element, Key[index].
        /// </summary>
        private sealed class IntArray : StringParameter, INumericParameterArray
        {
            private readonly INumericParameter[] _items;

            public IntArray(string key, params int[] values) : base(key, "")
            {
                // Every element carries the array's key, so the pages supply the index suffix.
                _items = values.Select(v => (INumericParameter)new IntParameter(key, v)).ToArray();
            }

            public int Size { get { return _items.Length; } }

            public INumericParameter this[int index] { get { return _items[index]; } }

            /// <summary>
            /// The non-generic indexer returns the same element objects as the typed one.
            /// </summary>
            object IParameterArray.this[int index] { get { return _items[index]; } }
        }

        /// <summary>
        /// An empty type used only to count tracked instances; its row must be among the ten the
        /// tracker table shows.
        /// </summary>
        private sealed class AaTracked
        {
        }

        /// <summary>
        /// A string parameter marked as a list parameter, the kind the state pages leave out.
        /// </summary>
        private sealed class ListParam : StringParameter, IListParameter
        {
            public ListParam(string key) : base(key, "") { }
        }
    }
}
