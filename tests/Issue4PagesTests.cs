/*
 * Opens the System dialog's configuration pages on a fresh TestHost in each test and checks that
 * editing their values writes the matching system data parameters, and that their actions run the
 * expected presets, password changes and FPGA loads. Pages are driven through their action values
 * with Press; a Yes/No warning is answered with Answer and an error box is closed with ErrorShown,
 * both reading what the host's DialogService shows. Presets are read from the StateManager's
 * Presets list, after polling with WaitFor where a Yes answer lets the work end on another thread.
 */
namespace Xsa.Presentation.Host.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Threading;

    using Agilent.SA.Application;
    using Agilent.SA.InstInterfaces;
    using Agilent.SA.Types;
    using Agilent.SA.Utils;
    using Keysight.Ccl.Api.Lxi;
    using Keysight.SA.Data;
    using Keysight.XFramework.Common;
    using Keysight.XFramework.Presentation;
    using Keysight.XFramework.Presentation.Hosts;
    using Keysight.XFramework.Presentation.Infrastructure;
    using Xunit;

    /// <summary>The I/O configuration, Power On, FPGA, Preset, Restore Defaults, Security and User Interface pages.</summary>
    public class Issue4PagesTests
    {
        private readonly TestHost _host;
        private readonly ServiceContext _context;
        private readonly IDataDictionary _system;
        private readonly StateManager _states;
        /// <summary>
        /// Null until the first Open in a test; later Opens in the same test reuse this dialog.
        /// </summary>
        private SystemDialogViewModel _dialog;

        public Issue4PagesTests()
        {
            InstrumentCore.RegisterServices();
            _host = new TestHost();
            _context = _host.ServiceContext;
            _system = InstrumentServiceProvider.GetService<ISystemDataService>().DataDictionary;
            // The cast gives access to the Presets and RecalledStates lists, which the tests use
            // to see which presets and recalls ran.
            _states = (StateManager)InstrumentServiceProvider.GetService<IStateManager>();
        }

        private DialogService Dialogs
        {
            // The cast exposes Shown and IsShowing, through which the tests find message boxes and
            // check whether a popup is still open.
            get { return (DialogService)_host.HostViewModel.DialogService; }
        }

        [Fact]
        public void Gpib_page_edits_the_address_and_controller_and_IO_restore_resets_them_on_Yes()
        {
            ViewModelBase io = Open<IOConfigPanelViewModel>();
            Press(io, "GPIB");
            ViewModelBase gpib = Current<IOGpibConfigPanelViewModel>();

            gpib.Values["GPIB Address"].Value = 7;
            gpib.Values["GPIB Controller Enabled"].Value = true;

            // The page values write straight through to the system data parameters of the same
            // names.
            Assert.Equal(7, _system["GPIB Address"].Value);
            Assert.Equal(true, _system["GPIB Controller Enabled"].Value);

            Press(io, "RestoreIOConfigDefaults");
            Answer(DialogButtons.Yes);
            // After Yes the restore ends asynchronously, so the test polls until the address is
            // back at 18 and only then checks that exactly one preset ran.
            WaitFor(() => (int)_system["GPIB Address"].Value == 18);
            Assert.Equal(PresetType.ResetAndClearIOConfig, Assert.Single(_states.Presets));
        }

        [Fact]
        public void Scpi_lan_switches_and_error_verbosity_edit_their_parameters()
        {
            ViewModelBase io = Open<IOConfigPanelViewModel>();
            Press(io, "Scpi");
            ViewModelBase scpi = Current<ScpiLanPanelViewModel>();

            foreach (string key in new[] { "ScpiTelnet", "ScpiSocket", "SiclServer", "HiSLIPServer" })
            {
                scpi.Values[key].Value = false;
                // Each switch is read back right after it is set, so a value that did not reach
                // the system data fails at its own key.
                Assert.Equal(false, _system[key].Value);
            }
            scpi.Values["Error Verbosity"].Value = true;
            scpi.Values["AutoDeviceClearOnDisconnect"].Value = true;

            Assert.Equal(true, _system["Error Verbosity"].Value);
            Assert.Equal(true, _system["AutoDeviceClearOnDisconnect"].Value);
        }

        [Fact]
        public void Lxi_lan_reset_resets_lan_and_web_password_on_Yes_only()
        {
            ViewModelBase io = Open<IOConfigPanelViewModel>();
            Press(io, "LxiConfig");
            ViewModelBase lxi = Current<LxiConfigPanelVM>();
            // The counter is static and is not reset between tests, so the test compares against
            // its value on entry.
            int resets = LxiLanUtilities.LanConfigurationInitializeCount;

            Press(lxi, "LxiLanReset");
            Answer(DialogButtons.No);
            // A No answer must leave both the LAN reset count and the web password untouched.
            Assert.Equal(resets, LxiLanUtilities.LanConfigurationInitializeCount);
            Assert.Null(WebSiteData.Instance.Password);

            Press(lxi, "LxiLanReset");
            Answer(DialogButtons.Yes);
            Assert.Equal(resets + 1, LxiLanUtilities.LanConfigurationInitializeCount);
            Assert.Equal("<default-web-password>", WebSiteData.Instance.Password);
            // After the answer only the System dialog remains in Shown, so the warning box has
            // closed.
            Assert.Same(_dialog, Assert.Single(Dialogs.Shown));

            // Without web site data only the LAN configuration is reset.
            WebSiteData.Instance = null;
            Press(lxi, "LxiLanReset");
            Answer(DialogButtons.Yes);
            Assert.Equal(resets + 2, LxiLanUtilities.LanConfigurationInitializeCount);
        }

        [Fact]
        public void Web_password_checks_old_then_equal_then_retyped_before_changing()
        {
            ViewModelBase io = Open<IOConfigPanelViewModel>();
            // The old password is set before the page opens, so the page checks against "old".
            WebSiteData.Instance.CreatePasswordData().SetPassword("old");
            Press(io, "WebReset");
            ViewModelBase web = Current<WebPasswordResetViewModel>();

            SetPasswords(web, "wrong", "new", "new");
            // A wrong old password is rejected first; the fields keep their text and the page
            // stays open.
            Assert.Equal("IncorrectOldPassword", ErrorShown());
            Assert.Equal(new[] { "wrong", "new", "new" }, Passwords(web));
            Assert.Same(web, _dialog.CurrentPage);

            SetPasswords(web, "old", "old", "old");
            // A new password equal to the old one is reported and the dialog goes back to the I/O
            // page.
            Assert.Equal("NoPasswordChange", ErrorShown());
            Assert.Same(io, _dialog.CurrentPage);

            Press(io, "WebReset");
            SetPasswords(web, "old", "new", "other");
            Assert.Equal("NewPasswordMismatch", ErrorShown());
            // A retyped password that does not match clears all three fields and leaves the
            // password as "old".
            Assert.Equal(new[] { "", "", "" }, Passwords(web));
            Assert.True(LxiLanUtilities.VerifyPassword("old"));

            SetPasswords(web, "old", "new", "new");
            Assert.True(LxiLanUtilities.VerifyPassword("new"));
            // A valid change goes back to the I/O page and leaves the fields empty.
            Assert.Same(io, _dialog.CurrentPage);
            Assert.Equal(new[] { "", "", "" }, Passwords(web));

            Press(io, "WebReset");
            Press(web, "SetDefault");
            Assert.True(LxiLanUtilities.VerifyPassword("<default-web-password>"));
            Assert.Same(io, _dialog.CurrentPage);

            // A failed reset shows its error and stays on the page.
            Press(io, "WebReset");
            WebSiteData.Instance = null;
            Press(web, "SetDefault");
            // With no web site data the default cannot be set: an error is shown and the page
            // stays open.
            Assert.NotNull(ErrorShown());
            Assert.Same(web, _dialog.CurrentPage);
        }

        [Fact]
        public void System_idn_follows_its_type_and_set_default_puts_the_factory_idn_in_the_custom_string()
        {
            ViewModelBase io = Open<IOConfigPanelViewModel>();
            Press(io, "SystemIdn");
            ViewModelBase idn = Current<SystemIdnPanelViewModel>();

            _system["SystemIdnType"].Value = IdnResponseType.Custom;
            idn.Values["CustomIDN"].Value = "ACME,X1";
            // With the Custom type, CurrentIDN shows the custom string, which is also stored under
            // SystemDataKeys.CustomIdn.
            Assert.Equal("ACME,X1", idn.Values["CurrentIDN"].Value);
            Assert.Equal("ACME,X1", _system[SystemDataKeys.CustomIdn].Value);

            // The other two types show fixed strings whatever the custom string holds.
            _system["SystemIdnType"].Value = IdnResponseType.KeysightTechnologies;
            Assert.Equal(CustomIdentificationHelper.AgilentIdn, idn.Values["CurrentIDN"].Value);
            _system["SystemIdnType"].Value = IdnResponseType.Factory;
            Assert.Equal(CustomIdentificationHelper.FactoryIdn, idn.Values["CurrentIDN"].Value);

            Press(idn, "SetDefaultUserIdn");
            // SetDefaultUserIdn copies the factory IDN into the custom string.
            Assert.Equal(CustomIdentificationHelper.FactoryIdn, _system[SystemDataKeys.CustomIdn].Value);
        }

        [Fact]
        public void Io_config_page_joins_the_usb_page_as_a_child_it_switches_to()
        {
            ViewModelBase io = Open<IOConfigPanelViewModel>();

            Press(io, "Usb");

            ViewModelBase usb = Current<UsbPanelViewModel>();
            // The USB page is added to the I/O page's children when the key is pressed, and its
            // parent is the I/O page.
            Assert.Contains(usb, io.ChildViewModels);
            Assert.Same(io, usb.Parent);
        }

        [Fact]
        public void Power_on_edits_its_type_lists_only_licensed_apps_and_restores_the_system_on_Yes()
        {
            var container = (ApplicationContainer)InstrumentServiceProvider.GetService<IApplicationContainer>();
            container.Add(BuiltInApp("SA", 1));
            ViewModelBase powerOn = Open<PowerOnPanelViewModel>();

            powerOn.Values["PowerOn Type"].Value = PowerOnType.LastState;
            Assert.Equal(PowerOnType.LastState, _system["PowerOn Type"].Value);

            // The licence handler refuses every application, so none is offered and none is selected.
            Assert.Empty((IEnumerable<IApplicationInfo>)powerOn.Values["ApplicationList"].Value);
            var selected = (TransformedValue<IApplicationInfo>)powerOn.Values["SelectedApplication"];
            Assert.Null(selected.Value);

            // A null selection maps to SA; an ScpiName of NFIGURE maps to NFIGURE; with ScpiName
            // "B" and ScpiLongName "BASIC" the expected mode is BASIC, not one matched to "B".
            selected.Value = null;
            Assert.Equal(InstrumentMode.SA, _system["PowerOn Mode"].Value);
            selected.Value = new ApplicationInfo("Noise") { ScpiName = "NFIGURE" };
            Assert.Equal(InstrumentMode.NFIGURE, _system["PowerOn Mode"].Value);
            selected.Value = new ApplicationInfo("Basic") { ScpiName = "B", ScpiLongName = "BASIC" };
            Assert.Equal(InstrumentMode.BASIC, _system["PowerOn Mode"].Value);

            Press(powerOn, "RestoreDefaults");
            Answer(DialogButtons.Yes);
            // The restore ends asynchronously after Yes, so the test waits for the mode to be back
            // at SA and then expects one System preset.
            WaitFor(() => (InstrumentMode)_system["PowerOn Mode"].Value == InstrumentMode.SA);
            Assert.Equal(PresetType.System, Assert.Single(_states.Presets));
        }

        [Fact]
        public void Application_converter_maps_display_names_and_infos_both_ways()
        {
            IApplicationInfo sa = BuiltInApp("SA", 1);
            var converter = new ApplicationInfoConverter(new Dictionary<string, IApplicationInfo> { { "Spectrum Analyzer", sa } });

            // Lookup is by display name: a known name gives the same instance and an unknown one
            // gives null.
            Assert.Same(sa, converter.ConvertFromString("Spectrum Analyzer", typeof(IApplicationInfo)));
            Assert.Null(converter.ConvertFromString("Other", typeof(IApplicationInfo)));
            Assert.Equal("Spectrum Analyzer", converter.ConvertToString(sa));
            // An info missing from the dictionary, here one that differs in Order, and a value
            // that is not an info both give an empty string.
            Assert.Equal(string.Empty, converter.ConvertToString(BuiltInApp("SA", 2)));
            Assert.Equal(string.Empty, converter.ConvertToString("SA"));
        }

        [Fact]
        public void Fpga_page_edits_its_choices_and_shows_the_wrong_fpga_message_for_either_mismatch()
        {
            var fpga = (FpgaData)InstrumentServiceProvider.GetService<IFpgaData>();
            FpgaPanelViewModel page = OpenFpgaPage();

            page.Values["PowerOnFpgaPreference"].Value = FpgaLoadingChoices.FastSweepFPGA;
            page.Values["FpgaLoadThisTime"].Value = FpgaLoadingChoices.TimeDomainScanFPGA;
            // The preference writes the system parameter of the same name, while
            // "FpgaLoadThisTime" writes "PonFpgaCurrentRequest".
            Assert.Equal(FpgaLoadingChoices.FastSweepFPGA, _system["PowerOnFpgaPreference"].Value);
            Assert.Equal(FpgaLoadingChoices.TimeDomainScanFPGA, _system["PonFpgaCurrentRequest"].Value);

            Func<bool> showWrong = () => page.ShowWrongFpgaMessage;
            fpga.CurrentlyLoaded = FpgaLoadingChoices.FastSweepFPGA;
            fpga.TimeDomainScanIsLicensed = true;
            // Fast sweep is loaded but unlicensed while time domain scan is licensed, so the
            // warning shows; the message is the format key, then the licensed FPGA, then the
            // loaded one.
            Assert.True(showWrong());
            Assert.Equal("FpgaUnlicensedLoaded TimeDomainScanFPGA FastSweepFPGA", page.Values["WrongFpgaMessage"].Value);

            fpga.FpgaFastSweepIsLicensed = true;
            // Once the loaded FPGA is licensed as well, the warning goes away.
            Assert.False(showWrong());

            fpga.TimeDomainScanIsLicensed = false;
            fpga.CurrentlyLoaded = FpgaLoadingChoices.TimeDomainScanFPGA;
            // The mirror case, time domain scan loaded and unlicensed with fast sweep licensed,
            // shows the warning with the two names swapped.
            Assert.True(showWrong());
            Assert.Equal("FpgaUnlicensedLoaded FastSweepFPGA TimeDomainScanFPGA", page.Values["WrongFpgaMessage"].Value);
        }

        [Fact]
        public void Load_fpga_records_a_changed_request_and_reloads_an_unchanged_one_only_when_another_is_loaded()
        {
            var fpga = (FpgaData)InstrumentServiceProvider.GetService<IFpgaData>();
            ViewModelBase page = OpenFpgaPage();
            page.Values["FpgaLoadThisTime"].Value = FpgaLoadingChoices.FastSweepFPGA;

            Press(page, "LoadFpga");
            // The first press records the request as last requested and is expected to send no
            // load request.
            Assert.Equal(FpgaLoadingChoices.FastSweepFPGA, _system["PowerOnFpgaLastRequested"].Value);
            Assert.Equal(0, fpga.LoadRequests);

            fpga.CurrentlyLoaded = FpgaLoadingChoices.FastSweepFPGA;
            Press(page, "LoadFpga");
            // The request is unchanged and already loaded, so again nothing is loaded.
            Assert.Equal(0, fpga.LoadRequests);

            fpga.CurrentlyLoaded = FpgaLoadingChoices.TimeDomainScanFPGA;
            Press(page, "LoadFpga");
            // The request is unchanged but another FPGA is loaded, so exactly one load request is
            // sent.
            Assert.Equal(1, fpga.LoadRequests);
        }

        [Fact]
        public void Preset_menu_actions_close_the_popup_and_run_their_preset_the_warned_ones_only_on_Yes()
        {
            var menu = new PresetPanelViewModel(_context);
            // Each case gives the action key, whether it shows a Yes/No warning first, and the
            // preset it is expected to run; some keys differ from their preset's name, such as
            // FullModePreset running FullPreset.
            var cases = new[]
            {
                Tuple.Create("ModePreset", false, PresetType.ModePreset),
                Tuple.Create("RestoreModeDefault", true, PresetType.RestoreModeDefault),
                Tuple.Create("InputOutputPreset", true, PresetType.InputOutputPreset),
                Tuple.Create("UserPreset", false, PresetType.UserPreset),
                Tuple.Create("FullModePreset", true, PresetType.FullPreset),
                Tuple.Create("UserPresetAllModes", false, PresetType.UserPresetAllModes),
                Tuple.Create("RestoreDefaultsAllModes", true, PresetType.RestoreAllModeDefaults),
                Tuple.Create("RestoreScreenDefault", true, PresetType.RestoreScreenDefaults),
            };

            foreach (var c in cases)
            {
                _states.Presets.Clear();
                Dialogs.Show(menu);
                Press(menu, c.Item1);
                // Every action closes the popup, warned or not; the key is passed as the failure
                // message so a failing case names itself.
                Assert.False(Dialogs.IsShowing(menu), c.Item1);
                if (c.Item2)
                {
                    // A No must run no preset; the popup is then shown again and the action
                    // repeated so that Yes can be tested.
                    Answer(DialogButtons.No);
                    Assert.Empty(_states.Presets);
                    Dialogs.Show(menu);
                    Press(menu, c.Item1);
                    Answer(DialogButtons.Yes);
                    WaitFor(() => _states.Presets.Count > 0);
                }
                // A preset without a warning is expected to have run by the time Press returns, as
                // no wait comes before this check.
                Assert.Equal(c.Item3, Assert.Single(_states.Presets));
            }

            _system["Backlight"].Value = BacklightState.Dim;
            Dialogs.Show(menu);
            Press(menu, "SaveUserPreset");
            // Saving the user preset also closes the popup.
            Assert.False(Dialogs.IsShowing(menu));
            _system["Backlight"].Value = BacklightState.Bright;
            // The popup is not shown again, and the action is still expected to run: recalling the
            // user preset brings Backlight back to the saved Dim.
            Press(menu, "UserPreset");
            Assert.Equal(BacklightState.Dim, _system["Backlight"].Value);
        }

        [Fact]
        public void Mode_preset_with_disk_access_is_undoable_and_undo_recalls_the_saved_state()
        {
            var container = (ApplicationContainer)InstrumentServiceProvider.GetService<IApplicationContainer>();
            container.Add(BuiltInApp("SA", 1));
            container.LoadApplication("SA", "Swept");
            var app = (InstrumentApplication)container.CurrentApplication;
            IMeasurement swept = app.CurrentMeasurement;
            // With disk access allowed, the mode preset is expected to leave a PresetUndoRedoItem
            // on the undo stack.
            LicenseUtil.IsDiskAccessAllowed = true;
            var menu = new PresetPanelViewModel(_context);
            IUndoRedoManager undo = InstrumentServiceProvider.GetService<IUndoRedoManager>();

            Press(menu, "ModePreset");

            Assert.Equal(PresetType.ModePreset, Assert.Single(_states.Presets));
            Assert.Equal(typeof(PresetUndoRedoItem), undo.UndoItem.GetType());
            // Index 1 is Channel Power, since BuiltInApp adds Swept first, so the undo has a
            // changed measurement to restore.
            app.SelectMeasurement(app.ApplicationInfo.MeasurementInfos[1]);

            undo.Undo();

            Assert.Single(_states.RecalledStates);
            // The undo recalls one saved state, and the measurement goes back to Swept.
            Assert.Same(swept, app.CurrentMeasurement);
            ((IDisposable)undo.RedoItem).Dispose();
            // Disposing the redo item is expected to delete the state file that the undo recalled.
            Assert.False(System.IO.File.Exists(_states.RecalledStates[0]));
        }

        [Fact]
        public void Restore_defaults_asks_for_each_group_and_presets_it_on_Yes()
        {
            ViewModelBase page = Open<RestoreDefaultsPanelViewModel>();
            var cases = new[]
            {
                Tuple.Create("InputOutput", PresetType.InputOuptut, "MsgRestoreInputOutputWarn"),
                Tuple.Create("IoConfig", PresetType.IOconfiguration, "MsgRestoreIoConfigWarn"),
                Tuple.Create("UserInterface", PresetType.UserInterface, "MsgRestoreUiWarn"),
                Tuple.Create("PowerOn", PresetType.PowerOn, "MsgRestorePonWarn"),
                Tuple.Create("Alignments", PresetType.Alignments, "MsgRestoreAlignmentWarn"),
                Tuple.Create("Misc", PresetType.Misc, "MsgRestoreMiscWarn"),
            };
            // Environment.NewLine is used so the expected warning text holds on both Windows and
            // Unix line endings.
            string nl = Environment.NewLine;

            Press(page, "Misc");
            // A first warning is answered No before the loop, so each later Answer must find only
            // its own new box open.
            Answer(DialogButtons.No);
            foreach (var c in cases)
            {
                _states.Presets.Clear();
                Press(page, c.Item1);
                // Each warning's text is its key, a space, two line breaks and the "MsgAreYouSure"
                // key.
                Assert.Equal(c.Item3 + " " + nl + nl + "MsgAreYouSure", Answer(DialogButtons.Yes));
                WaitFor(() => _states.Presets.Count > 0);
                Assert.Equal(c.Item2, Assert.Single(_states.Presets));
            }

            _states.Presets.Clear();
            Press(page, "All");
            // The All warning is its key, a space and one line break, with no "MsgAreYouSure".
            Assert.Equal("MsgDefaultAllWarn " + nl, Answer(DialogButtons.Yes));
            WaitFor(() => _states.Presets.Count > 0);
            Assert.Equal(PresetType.All, Assert.Single(_states.Presets));
        }

        [Fact]
        public void Security_is_read_only_without_the_administrator_check()
        {
            _system["USB Write Protect"].Value = true;
            ViewModelBase page = Open<SecurityPanelViewModel>();

            // Both the USB switch and the restore action are read-only when the administrator flag
            // has not been set here.
            Assert.True(page.Values["UsbWrapperParam"].IsReadOnly);
            Assert.True(page.Values["RestoreSecurityDefaults"].IsReadOnly);
            // Pressing the read-only restore must leave USB write protection on.
            Press(page, "RestoreSecurityDefaults");
            Assert.Equal(true, _system["USB Write Protect"].Value);
        }

        [Fact]
        public void Security_for_an_administrator_writes_usb_write_protect_and_restore_clears_it()
        {
            // The administrator flag is static, so it is set before the page opens and builds its
            // values.
            UserUtil.IsAdministrator = true;
            ViewModelBase page = Open<SecurityPanelViewModel>();
            ValueBase usb = page.Values["UsbWrapperParam"];

            usb.Value = true;
            Assert.Equal(true, _system["USB Write Protect"].Value);

            Press(page, "RestoreSecurityDefaults");
            Assert.Equal(false, _system["USB Write Protect"].Value);
            // The restore clears both the system parameter and the page's own value.
            Assert.Equal(false, usb.Value);
            // No busy indicator is expected while the security restore runs.
            Assert.Empty(Dialogs.Shown.OfType<XBusyIndicator>());
        }

        [Fact]
        public void User_interface_settings_edit_their_parameters_and_annotations_reach_the_settings()
        {
            ViewModelBase page = Open<UserInterfacePanelViewModel>();
            var settings = _context.Get<ISystemSettingsService>();
            var changes = new Dictionary<string, object>
            {
                { "DisplayMenuPanelPosition", RightLeft.Left },
                { "DisplayMenuTabPosition", RightLeft.Left },
                { "SystemAnnotations", false },
                { "TouchScreenState", false },
                { "Backlight", BacklightState.Dim },
                { "DisplayNumericEntryAutoOpen", true },
                { "Quick Save Prompt", QuickSaveType.Auto },
                { "Themes", UiTheme.Dark },
                { "SystemHints", false },
                { "DisplayScreenTabPosition", RightLeft.Right },
                { "DisplayScreenTabFullScreen", true },
            };

            foreach (var change in changes)
            {
                // Each page value has the same key as its system parameter, so one loop checks
                // every write-through.
                page.Values[change.Key].Value = change.Value;
                Assert.Equal(change.Value, _system[change.Key].Value);
            }
            // The default passed here is true, so a false result can only come from the setting
            // written when SystemAnnotations was set to false.
            Assert.False(settings.GetSetting("AllAnnotationsOnOff", true));

            page.Values["SystemAnnotations"].Value = true;
            // The default is now false, so true shows that turning annotations on also reaches the
            // setting.
            Assert.True(settings.GetSetting("AllAnnotationsOnOff", false));
        }

        [Fact]
        public void User_interface_locale_sets_the_culture_and_restore_asks_then_presets_ui_defaults()
        {
            ViewModelBase page = Open<UserInterfacePanelViewModel>();
            var cultures = _context.Get<SaCultureManager>();

            _system["Locale"].Value = "ja-JP";
            // Setting Locale directly is expected to change the culture manager's current culture.
            Assert.Equal("ja-JP", cultures.CurrentCulture.Name);

            _system["Backlight"].Value = BacklightState.Dim;
            Press(page, "RestoreUiDefaults");
            Answer(DialogButtons.Yes);
            // The culture does not follow the restored Locale here: the restore runs on a worker thread, where the
            // I/O page's web password page refreshes its label through Dispatcher.BeginInvoke(Delegate), which Mono
            // does not implement, and that ends the Locale change notice before the UI page's.
            WaitFor(() => (string)_system["Locale"].Value == "en-US");
            // The restore brings Backlight back to On and runs a single RestoreAllUIDefaultValues
            // preset.
            Assert.Equal(BacklightState.On, _system["Backlight"].Value);
            Assert.Equal(PresetType.RestoreAllUIDefaultValues, Assert.Single(_states.Presets));
        }

        [Fact]
        public void User_interface_two_screen_side_sets_the_hosts_horizontal_split_preference()
        {
            var host = _host.HostViewModel;
            ViewModelBase page = Open<UserInterfacePanelViewModel>();

            page.Values["TwoScreenOrientation"].Value = TwoScreenOrientation.Side;
            // Side is expected to turn the host's horizontal split preference on, and Top to turn
            // it off.
            Assert.True(host.PreferHorizontalSplit.ViewValue.Value);
            page.Values["TwoScreenOrientation"].Value = TwoScreenOrientation.Top;
            Assert.False(host.PreferHorizontalSplit.ViewValue.Value);
        }

        [Fact]
        public void Theme_converter_gives_each_offered_theme_its_skin_colour()
        {
            var themes = (IUiThemeParameter)_system["Themes"];

            // The offered themes, in the order the parameter gives them, map to the skin colours
            // Dark, Color and Greyscale.
            Assert.Equal(
                new List<SkinColor> { SkinColor.Dark, SkinColor.Color, SkinColor.Greyscale },
                themes.GetUiThemesAsObjects().Select(t => Xsa.Presentation.Converters.ThemeToSkinColorConverter.ConvertTheme((UiTheme)t)).ToList());
        }

        /// <summary>The System dialog, built at first use as UxaHostViewModel builds it, opened as the System key opens it on its page of type T.</summary>
        private T Open<T>() where T : ViewModelBase
        {
            _dialog = _dialog ?? _host.CreateSystemDialog();
            return TestHost.OpenPage<T>(_dialog);
        }

        private T Current<T>() where T : ViewModelBase
        {
            // The type is checked before the cast, so a wrong page fails with both type names
            // instead of an invalid cast.
            Assert.Equal(typeof(T), _dialog.CurrentPage.GetType());
            return (T)_dialog.CurrentPage;
        }

        private FpgaPanelViewModel OpenFpgaPage()
        {
            ViewModelBase powerOn = Open<PowerOnPanelViewModel>();
            // The FPGA page is reached through the Power On page's FpgaAction.
            Press(powerOn, "FpgaAction");
            return Current<FpgaPanelViewModel>();
        }

        /// <summary>
        /// Unlike Switch in the system pages tests, this has no guard for a missing WPF assembly,
        /// so any exception the action throws fails the test.
        /// </summary>
        private static void Press(ViewModelBase page, string key)
        {
            ((ActionValue)page.Values[key]).Execute();
        }

        /// <summary>Answers the open Yes/No warning as a user would; returns its text.</summary>
        private string Answer(DialogButtons answer)
        {
            // Single fails if no box or more than one box is open, and the box must offer Yes and
            // No.
            XMessageBox box = Dialogs.Shown.OfType<XMessageBox>().Single();
            Assert.Equal(DialogButtons.YesNo, box.Buttons);
            box.Close(answer);
            return box.Message;
        }

        private string ErrorShown()
        {
            // First throws when no error box is shown; the box is closed with OK so that later
            // lookups do not find it again.
            XMessageBox box = Dialogs.Shown.OfType<XMessageBox>().First(b => b.Icon == MessageBoxIcon.Error);
            box.Close(DialogButtons.OK);
            return box.Message;
        }

        private static void SetPasswords(ViewModelBase web, string old, string @new, string retyped)
        {
            web.Values["Old"].Value = old;
            web.Values["New"].Value = @new;
            web.Values["Retyped"].Value = retyped;
            // All three fields are filled before SetPassword runs, so the page checks them
            // together.
            Press(web, "SetPassword");
        }

        private static string[] Passwords(ViewModelBase web)
        {
            // The fields are read in the order Old, New, Retyped, the order the tests' expected
            // arrays use.
            return new[] { "Old", "New", "Retyped" }.Select(k => (string)web.Values[k].Value).ToArray();
        }

        private static ApplicationInfo BuiltInApp(string name, int order)
        {
            var info = new ApplicationInfo(name)
            {
                ScpiName = name, BuiltIn = true, AvailableInCurrentUI = true, Enabled = true, Order = order,
                ViewAssemblyNameWpf = "SaView.dll", ViewImplementorWpf = "SaView",
            };
            // Swept is added first and Channel Power second, which the undo test relies on when it
            // selects index 1.
            info.MeasurementInfos.Add(new MeasurementInfo("Swept"));
            info.MeasurementInfos.Add(new MeasurementInfo("Channel Power"));
            return info;
        }

        private static void WaitFor(Func<bool> done)
        {
            Stopwatch watch = Stopwatch.StartNew();
            // The condition is polled every 10 ms for up to 5000 ms, then tested once more, so a
            // timeout fails the assertion instead of passing quietly.
            while (!done() && watch.ElapsedMilliseconds < 5000)
            {
                Thread.Sleep(10);
            }
            Assert.True(done());
        }
    }
}
