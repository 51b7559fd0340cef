/*
 * Tests the mode, measurement and view selector dialog, the no-GUI mode, user-menu storage and
 * help lookup over the application container that the core registers. The constructor registers a
 * presentation that records the screen calls made to it, and builds a plain host. It adds SA, with
 * a user-made view, a view that cannot be selected, a measurement disabled in its info and one
 * disabled in the loaded application, and PNOISE, whose active measurement is its second. It then
 * loads SA's Swept SA as current. ShowSelector and NewMode build the dialog and the mode the way
 * the host would, and every commit the selector makes is kept in _committed.
 */
namespace Xsa.Presentation.Host.Tests
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Xml.Linq;

    using Agilent.SA.Application;
    using Agilent.SA.InstInterfaces;
    using Keysight.XFramework.Common;
    using Keysight.XFramework.Presentation;
    using Keysight.XFramework.Presentation.Hosts;
    using Keysight.XFramework.Presentation.Infrastructure;
    using Xsa.Presentation.Host.NoGuiVVM;
    using Xunit;

    /// <summary>The mode/measurement/screen selector, the no-GUI mode, user menus and help, over the core's container.</summary>
    public class Issue8ModesTests
    {
        /// <summary>
        /// A root context of its own, shared by the host, the selector, the modes and the help
        /// manager.
        /// </summary>
        private readonly ServiceContext _context = ServiceContext.CreateRootContext();
        private readonly HostViewModel _host;
        private readonly ApplicationContainer _container;
        private readonly ApplicationInfo _sa;
        private readonly ApplicationInfo _noise;
        private readonly MeasurementInfo _swept;
        private readonly MeasurementInfo _acp;
        /// <summary>
        /// Records the screen calls, so the delete and the save-or-reset actions can be checked
        /// without real screens.
        /// </summary>
        private readonly Presentation _presentation = new Presentation();
        /// <summary>
        /// Each commit the selector makes, as the application info and the clone flag passed to its
        /// callback.
        /// </summary>
        private readonly List<Tuple<IApplicationInfo, bool>> _committed = new List<Tuple<IApplicationInfo, bool>>();

        public Issue8ModesTests()
        {
            InstrumentCore.RegisterServices();
            InstrumentServiceProvider.AddService<IVirtualViewPresentation>(_presentation);
            _host = new HostViewModel(Locator.CreateRoot("UXA"), _context);
            _container = (ApplicationContainer)InstrumentServiceProvider.GetService<IApplicationContainer>();

            _swept = Measurement("Swept SA", new ViewInfo("Normal", "Normal"), new ViewInfo("Mine", "Mine") { IsUserGen = true }, new ViewInfo("Hidden", "Hidden") { IsSelectable = false });
            _acp = Measurement("ACP", new ViewInfo("Bar", "Bar"));
            _sa = App("SA", 1, _swept, _acp, Measurement("Off"), new MeasurementInfo("Disabled") { Enabled = false });
            _noise = App("PNOISE", 2, Measurement("Log Plot", new ViewInfo("Plot", "Plot")), Measurement("Spot", new ViewInfo("Spot", "Spot")));
            // PNOISE's active measurement is Spot, so selecting PNOISE in the selector should
            // select Spot.
            _noise.ActiveMeasurement = _noise.MeasurementInfos[1];
            _container.Add(_sa);
            _container.Add(_noise);
            _container.LoadApplication("SA", "Swept SA");
            var sa = (InstrumentApplication)_container.CurrentApplication;
            // "Off" is disabled only in the loaded application. Together with "Disabled", whose
            // info is disabled, it must be left out of the selector.
            sa.DisabledMeasurements.Add(sa.GetMeasurement(_sa.MeasurementInfos[2]));
        }

        private DialogService Dialogs => (DialogService)_host.DialogService;

        [Fact]
        public void Selector_lists_no_application_while_the_licence_handler_refuses()
        {
            var selector = ShowSelector();

            // With the licence handler refusing, no application is listed, but the current one is
            // still the selected application.
            Assert.Empty(selector.Applications);
            Assert.Same(_sa, selector.SelectedApplication);
        }

        [Fact]
        public void Selector_lists_enabled_measurements_and_splits_selectable_views_and_selecting_an_app_selects_its_measurement()
        {
            var selector = ShowSelector();

            // Only enabled measurements are listed. Selectable standard views and user views go to
            // separate lists, and the non-selectable view is in neither.
            Assert.Equal(new[] { "Swept SA", "ACP" }, selector.Measurements.Select(m => m.Name));
            Assert.Equal(new[] { "Normal" }, selector.ViewsList.Select(v => v.Name));
            Assert.Equal(new[] { "Mine" }, selector.UserViewsList.Select(v => v.Name));
            Assert.True(selector.UserViewsVisibility.Value);

            // Switching the application selects that application's active measurement. PNOISE has
            // no user views, so that list empties and is hidden.
            selector.SelectedApplication = _noise;

            Assert.Same(_noise.MeasurementInfos[1], selector.SelectedMeasurement);
            Assert.Empty(selector.UserViewsList);
            Assert.False(selector.UserViewsVisibility.Value);
        }

        [Fact]
        public void Selector_opened_while_the_local_VSA_measurement_runs_selects_nothing()
        {
            // With this application's LOC measurement running, the selector opens with no
            // measurement selected.
            _container.Add(App("89601 VSA", 3, new MeasurementInfo("LOC")));
            _container.LoadApplication("89601 VSA", "LOC");

            var selector = ShowSelector();

            Assert.Null(selector.SelectedMeasurement);
        }

        [Fact]
        public void Selector_OK_commits_the_chosen_application_measurement_and_view_and_closes()
        {
            var selector = ShowSelector();
            selector.SelectedMeasurement = _acp;
            selector.SelectedStdView = _acp.ViewInfos[0];

            // OK passes SA to the callback, makes ACP active with its Bar view and closes the
            // dialog.
            selector.ModalResult(DialogButtons.OK);

            Assert.Same(_sa, _committed.Single().Item1);
            Assert.Same(_acp, _sa.ActiveMeasurement);
            Assert.Same(_acp.ViewInfos[0], _acp.ActiveViewInfo);
            Assert.False(selector.IsOpen);
        }

        [Fact]
        public void Selector_OK_stays_open_without_a_current_application()
        {
            // The screens show an application that the core's container has not loaded.
            var other = new ApplicationContainer();
            // The other container loads SA as its current application, while the view manager
            // registered below works over it instead of the core's container.
            other.Add(_sa);
            other.LoadApplication("SA", "Swept SA");
            InstrumentCore.RegisterServices();
            InstrumentServiceProvider.AddService<IVirtualViewManager>(new VirtualViewManager(other));
            var selector = ShowSelector();

            // Without a current application in the core's container, OK commits nothing and the
            // dialog stays open.
            selector.ModalResult(DialogButtons.OK);

            Assert.Empty(_committed);
            Assert.True(selector.IsOpen);
        }

        [Theory]
        [InlineData(DialogButtons.Save, true)]
        [InlineData(DialogButtons.Cancel, false)]
        public void Selector_OK_with_a_view_cloned_for_edit_asks_first_then_saves_or_resets(DialogButtons answer, bool saved)
        {
            ((ViewInfo)_swept.ViewInfos[1]).IsClonedForEdit = true;
            // The user view is marked as cloned for edit, so OK must ask Save or Cancel before
            // committing.
            var selector = ShowSelector();

            selector.ModalResult(DialogButtons.OK);
            var box = Dialogs.Shown.OfType<XMessageBox>().Single();
            Assert.Equal(DialogButtons.SaveCancel, box.Buttons);
            Assert.Empty(_committed);

            // Either answer commits and closes. Save passes true to SaveOrResetDirtyLayout and
            // Cancel passes false.
            box.Close(answer);

            Assert.Equal(new[] { "SaveOrResetDirtyLayout(" + saved + ")" }, _presentation.Calls);
            Assert.Single(_committed);
            Assert.False(selector.IsOpen);
        }

        [Fact]
        public void Screen_rename_refuses_empty_and_used_names_and_sets_or_clears_the_custom_name()
        {
            var views = InstrumentServiceProvider.GetService<IVirtualViewManager>();
            // Clone adds a second screen, which becomes active under the default name "Screen 2".
            views.Clone();
            var selector = ShowSelector();
            var name = (LocalValue<string>)selector.Values["ActiveScreenName"];
            Assert.Equal("Screen 2", name.Value);

            // An empty name, or the name of another screen, is refused with an Alert box, and the
            // value goes back to "Screen 2".
            name.Value = "";
            Assert.Equal("Screen 2", name.Value);
            name.Value = "Screen 1";
            Assert.Equal("Screen 2", name.Value);
            Assert.Equal(new[] { "MsgScreenNameCannotbeEmpty", "MsgScreenNameInUse" }, Dialogs.Shown.OfType<XMessageBox>().Select(b => b.Message));
            Assert.All(Dialogs.Shown.OfType<XMessageBox>(), b => Assert.Equal(MessageBoxIcon.Alert, b.Icon));
            Assert.Equal("", views.ActiveView.CustomName);

            // Any other name becomes CustomName. Setting the default name again clears CustomName
            // to "".
            name.Value = "Wide";
            Assert.Equal("Wide", views.ActiveView.CustomName);
            name.Value = "Screen 2";
            Assert.Equal("", views.ActiveView.CustomName);
        }

        [Theory]
        [InlineData("DeleteScreenName", DialogButtons.OK, "DeleteActiveView")]
        [InlineData("RemoveAllButActiveView", DialogButtons.OK, "DeleteAllButThis")]
        [InlineData("DeleteScreenName", DialogButtons.Cancel, null)]
        public void Screen_delete_actions_ask_and_OK_deletes_through_the_presentation(string action, DialogButtons answer, string call)
        {
            // A second screen is added so there is something to delete.
            InstrumentServiceProvider.GetService<IVirtualViewManager>().Clone();
            var selector = ShowSelector();

            ((ActionValue)selector.Values[action]).Execute();
            // Executing the action only asks; the presentation hears nothing until the box closes.
            Assert.Empty(_presentation.Calls);
            Dialogs.Shown.OfType<XMessageBox>().Single().Close(answer);

            // OK calls the matching presentation method and closes the selector; Cancel calls
            // nothing and leaves it open.
            Assert.Equal(call == null ? new string[0] : new[] { call }, _presentation.Calls);
            Assert.Equal(call == null, selector.IsOpen);
        }

        [Fact]
        public void NoGui_mode_loads_the_current_measurement_with_one_result_view_per_view_info_and_one_line_names()
        {
            var current = ((InstrumentApplication)_container.CurrentApplication).GetMeasurement(_swept);
            // The name holds '|', a line break and "&&" to test the one-line names.
            current.DisplayName = "Swept|SA" + Environment.NewLine + "A&&B";
            // Cleared so the test can check that the mode sets it to the host's own assembly.
            _sa.ViewAssemblyNameWpf = null;

            var mode = NewMode();
            var meas = Assert.IsType<NoGuiMeasurementViewModel>(mode.ActiveMeasurement);

            Assert.Equal("Xsa.Presentation.Host.dll", _sa.ViewAssemblyNameWpf);
            Assert.Same(current, meas.Measurement);
            // There is one result view per ViewInfo, including the user view and the
            // non-selectable one, each named after its view.
            Assert.Equal(new[] { "Normal", "Mine", "Hidden" }, meas.ResultViews.Cast<NoGuiResultsViewModel>().Select(r => r.ResultSetName));
            Assert.Equal("Swept|SA" + Environment.NewLine + "A&&B", meas.Name.Value);
            // In the tab and short names, '|' and the line break become spaces and "&&" becomes a
            // single '&'.
            Assert.Equal("Swept SA A&B", meas.TabName.Value);
            Assert.Equal("Swept SA A&B", meas.ShortName.Value);
            // In a plain string, the literal text "\r\n" becomes one space and "||" becomes one
            // space; null gives "".
            Assert.Equal("a b c", NoGuiMeasurementViewModel.ChangeLineFeedsToSpaces(@"a\r\nb||c"));
            Assert.Equal("", NoGuiMeasurementViewModel.ChangeLineFeedsToSpaces(null));
        }

        [Fact]
        public void NoGui_measurement_without_views_gets_a_default_result_view()
        {
            _container.Add(App("EMPTY", 3, new MeasurementInfo("Bare")));
            _container.LoadApplication("EMPTY", "Bare");
            var info = (MeasurementInfo)((ApplicationInfo)_container.CurrentApplicationInfo).MeasurementInfos[0];

            // A measurement with no views gets a single "DefaultNormal" result view, and its info
            // gains a "Normal" view.
            var meas = (NoGuiMeasurementViewModel)NewMode().ActiveMeasurement;

            Assert.Equal("DefaultNormal", ((NoGuiResultsViewModel)meas.ResultViews.Single()).ResultSetName);
            Assert.Equal("Normal", info.ViewInfos.Single().Name);
        }

        [Fact]
        public void NoGui_result_view_shows_the_remote_execution_box_while_active()
        {
            var meas = (NoGuiMeasurementViewModel)NewMode().ActiveMeasurement;
            var view = meas.ResultViews[0];

            // Activating a result view opens a modal box without buttons, naming the application
            // and the measurement.
            view.Activate();
            var box = Dialogs.Shown.OfType<XMessageBox>().Single();
            Assert.Equal("ViewResultRemoteMeasExecution: SA - Swept SA", box.Message);
            Assert.Equal(DialogButtons.None, box.Buttons);
            Assert.True(box.IsModal);

            // Removing the view from its measurement closes the box, and no dialog is left open.
            meas.RemoveChild(view, false, true);
            Assert.False(box.IsOpen);
            Assert.Empty(Dialogs.Shown);
        }

        [Fact]
        public void User_menus_are_kept_per_mode_and_measurement_and_survive_Save_and_Recall()
        {
            var mode = NewMode();
            var locator = mode.ActiveMeasurement.ViewLocator;
            var menus = _context.Get<UserMenuManager>();
            // The menu is stored against the active measurement's locator. StoreUserMenu keeps it
            // for this mode and measurement, and RestoreUserMenu brings it back after the menu is
            // emptied.
            menus.Deserialize(new XElement("UserMenu", new XElement("Item", "Span")), true, locator);
            var controller = new UserMenuController();
            controller.StoreUserMenu(mode);
            menus.Deserialize(new XElement("UserMenu"), true, locator);

            controller.RestoreUserMenu(mode);
            Assert.Equal("Span", menus.Serialize(locator).Element("Item").Value);

            // Save writes UserMenu.xml in the personal folder. An existing file's text is kept and
            // written back afterwards; otherwise the new file is deleted.
            string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "UserMenu.xml");
            string before = File.Exists(file) ? File.ReadAllText(file) : null;
            try
            {
                controller.Save();
                // The saved entry is keyed "SA:Swept SA", the mode and measurement names joined by
                // a colon.
                Assert.Equal("SA:Swept SA", XDocument.Load(file).Root.Element("MeasurementData").Attribute("measurement").Value);
                menus.Deserialize(new XElement("UserMenu"), true, locator);
                var recalled = new UserMenuController();
                // A fresh controller reads the file back, so the menu is restored from disk, not
                // from the first controller.
                recalled.Recall();
                recalled.RestoreUserMenu(mode);
                Assert.Equal("Span", menus.Serialize(locator).Element("Item").Value);
            }
            finally
            {
                if (before == null)
                {
                    File.Delete(file);
                }
                else
                {
                    File.WriteAllText(file, before);
                }
            }
        }

        // SaHelpManager takes its folder from Assembly.GetEntryAssembly(): the test host's, since the tests run in its own
        // domain (xunit.runner.json). The files the test writes there are removed again.
        [Fact]
        public void Help_resolves_to_the_mode_folder_from_the_map_file_or_HtmlHelp()
        {
            Assembly entry = Assembly.GetEntryAssembly();
            Assert.NotNull(entry);
            // CodeBase is a URI; LocalPath turns it into a file path for the help root.
            string root = Path.Combine(Path.GetDirectoryName(new Uri(entry.CodeBase).LocalPath), "TouchUIHelp");
            bool rootExisted = Directory.Exists(root);
            Directory.CreateDirectory(Path.Combine(root, "Locators"));
            try
            {
                // Maps mode names to help folders: SA to SpecAn and BASIC to Basic.
                File.WriteAllText(Path.Combine(root, "ModeSpecificURLs.csv"), "SA,SpecAn\nBASIC,Basic\n");
                // As UxaHostViewModel.Initialize registers it.
                HelpManager help = new SaHelpManager(_context);
                // Added to the context and registered as the root's IHelpService, where the
                // selector's Help button finds it.
                _context.Add(help);
                _context.RootContext.Add<IHelpService>(help);

                var mode = NewMode();
                var control = new ViewModelBase(mode.ActiveMeasurement, mode.ActiveMeasurement.ViewLocator.CreateChild("Panel").CreateChild("Span"), _context);
                // This is the locator map for SA's Swept SA. The measurement's locator maps to id
                // 4700 and the Span control's locator to 4711.
                File.WriteAllText(Path.Combine(root, "Locators", "SASweptSAHelpIdMap.csv"), mode.ActiveMeasurement.ViewLocator + ",4700\n" + control.ViewLocator + ",4711\n");
                // The selector's Help button asks for the active measurement's help.
                ShowSelector().Help_Click();
                // The URL is the mode's folder, FlexUI.htm and the id as "#cshid=".
                Assert.Equal("file:///" + Path.Combine(root, "SpecAn", "FlexUI.htm#cshid=4700"), help.ShownUrl);
                help.ShowHelp(control);
                Assert.Equal("file:///" + Path.Combine(root, "SpecAn", "FlexUI.htm#cshid=4711"), help.ShownUrl);

                // A SCPI name missing from the map file sends the lookup to the HtmlHelp folder;
                // the id is still 4711.
                _sa.ScpiName = "OTHER";
                help.ShowHelp(control);
                Assert.Equal("file:///" + Path.Combine(root, "HtmlHelp", "FlexUI.htm#cshid=4711"), help.ShownUrl);
            }
            finally
            {
                // The help root is removed only when this test created it.
                if (!rootExisted)
                {
                    Directory.Delete(root, true);
                }
            }
        }

        private ModeMeasurementSelectorViewModel ShowSelector()
        {
            // As UxaHostViewModel.ShowSelector opens it.
            var selector = new ModeMeasurementSelectorViewModel((info, clone) => _committed.Add(Tuple.Create(info, clone)), _host, _host.ViewLocator.CreateChild("ModeMeasViewSelector"), _context);
            // The selector is filled from the active screen before the dialog service shows it.
            selector.UpdateContent(InstrumentServiceProvider.GetService<IVirtualViewManager>().ActiveView);
            _host.DialogService.ShowDialog(selector, _host, null);
            return selector;
        }

        private NoGuiModeViewModel NewMode()
        {
            // As UxaHostViewModel.LoadModeViewModel builds a mode for an application with no view of its own.
            var app = (IApplication)_container.CurrentApplication;
            // The mode's locator is a child named after the application's title, with index 1.
            var mode = new NoGuiModeViewModel(app, _host, _host.ViewLocator.CreateChild(app.ApplicationInfo.Title, 1), _context);
            _host.AddChild(mode);
            // Added as a child and made the host's active mode before it is returned.
            _host.ActiveMode = mode;
            return mode;
        }

        private static MeasurementInfo Measurement(string name, params IViewInfo[] views)
        {
            var info = new MeasurementInfo(name);
            info.ViewInfos.AddRange(views);
            return info;
        }

        private static ApplicationInfo App(string name, int order, params IMeasurementInfo[] measurements)
        {
            // The view assembly and implementor names come from the application name, so SA gets
            // "SAWpf.dll" and "SAMode".
            var info = new ApplicationInfo(name) { Order = order, ViewAssemblyNameWpf = name + "Wpf.dll", ViewImplementorWpf = name + "Mode" };
            foreach (var m in measurements)
            {
                info.MeasurementInfos.Add(m);
            }
            return info;
        }

        /// <summary>The host's screens as the core sees them (UxaHost needs WPF): it records what it is asked.</summary>
        private sealed class Presentation : IVirtualViewPresentation
        {
            /// <summary>
            /// The calls in the order made. SaveOrResetDirtyLayout also records its argument.
            /// </summary>
            public List<string> Calls { get; } = new List<string>();

            public void Add() => Calls.Add("Add");

            public void ChangeView(string name) => Calls.Add("ChangeView");

            public void DeleteActiveView() => Calls.Add("DeleteActiveView");

            public void DeleteAllButThis() => Calls.Add("DeleteAllButThis");

            public void ShowView(IApplicationInfo info) => Calls.Add("ShowView");

            public void SaveOrResetDirtyLayout(bool yesNo) => Calls.Add("SaveOrResetDirtyLayout(" + yesNo + ")");
        }
    }
}
