/*
 * Tests the status features over the shared message service. These are the conversion of queued
 * error items into status rows, the history list, the status dialog and its three pages, the
 * pop-up message boxes, the indicator's status list, the toolbar's undo, redo and licence icons,
 * and the trigger messages. The constructor registers the services and keeps the concrete message
 * service and the DisplayEnable parameter. It also keeps a framework host, whose dialog service
 * exposes the open dialogs in Shown. Behaviour that depends on timers or queued work is driven by
 * Pump, which runs this thread's dispatcher for a set time; WatchPopUps polls the open boxes
 * between such pumps.
 */
namespace Xsa.Presentation.Host.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Threading;

    using Agilent.SA.InstInterfaces;
    using Agilent.SA.Types;
    using Agilent.SA.Utils;
    using Keysight.SA.Data;
    using Keysight.XFramework.Common;
    using Keysight.XFramework.Controls;
    using Keysight.XFramework.Presentation;
    using Keysight.XFramework.Presentation.Hosts;
    using Xunit;
    using MessageBoxStyle = Keysight.XFramework.Presentation.MessageBoxStyle;

    /// <summary>The status bar, the status dialog and its pages, the status pop-ups and the trigger messages.</summary>
    public class Issue7StatusTests
    {
        /// <summary>
        /// Kept as the concrete type because the tests call PostError, SetCondition, Cls and the
        /// queue methods on it.
        /// </summary>
        private readonly MessageService _messages;
        /// <summary>
        /// Setting its Value to false turns the display off, which several tests use to check that
        /// status lines and pop-ups stop.
        /// </summary>
        private readonly IBooleanParameter _displayEnable;
        private readonly InstrumentHostViewModel _host;

        public Issue7StatusTests()
        {
            InstrumentCore.RegisterServices();
            _messages = (MessageService)InstrumentServiceProvider.GetService<IMessageService>();
            _displayEnable = InstrumentServiceProvider.GetService<ISystemDataService>().DataDictionary.SafeGet<IBooleanParameter>("DisplayEnable");
            // Where UxaHostViewModel (WPF) would be: the framework's host with the context the host gives it.
            _host = new InstrumentHostViewModel(Locator.CreateRoot("UXA"), new TestHost().ServiceContext);
        }

        /// <summary>
        /// Cast to the framework's DialogService so the tests can read Shown, the dialogs open at
        /// that moment.
        /// </summary>
        private DialogService Dialogs
        {
            get { return (DialogService)_host.DialogService; }
        }

        [Fact]
        public void Conversion_maps_severity_trims_the_text_splits_the_time_and_puts_the_newest_first()
        {
            // The items are listed oldest first, with times one second apart. The text after ';'
            // stands for the long form of a message.
            var items = new List<ShowErrorsItem>
            {
                Item("201", "Error 201 - Over -DETECTED;long text", StatusEntryType.ERROR, "2026/12/13 10:00:00"),
                Item("202", "Error 202 - Over -CLEARED;long text", StatusEntryType.ERROR, "2026/12/13 10:00:01 AM"),
                Item("203", "Event 203 - Done", StatusEntryType.EVENT, "2026/12/13 10:00:02", 3),
                Item("204", "Status 204 -DETECTED", StatusEntryType.STATUS, "2026/12/13 10:00:03"),
                Item("205", "Status 205 -CLEARED", StatusEntryType.STATUS, "2026/12/13 10:00:04"),
            };

            // With the first flag true the rows lose their " -DETECTED" and " -CLEARED" tails;
            // with it false the tails stay.
            var rows = ErrorsToStatusInfo.ShowErrorItemToStatusInfo(items, true, true);

            Assert.Equal(new[] { "205", "204", "203", "202", "201" }, rows.Select(r => r.ID));
            // The mapping checked here is as follows. An ERROR item maps to Error, or to
            // Error_Cleared when its text ends in -CLEARED. An EVENT item maps to Info. A STATUS
            // item maps to Warning when detected and Error_Cleared when cleared.
            Assert.Equal(new[] { StatusType.Error_Cleared, StatusType.Warning, StatusType.Info, StatusType.Error_Cleared, StatusType.Error }, rows.Select(r => r.Type).ToArray());
            // The long text after ';' is dropped in both modes. Item 201 still lacks ";long text"
            // when the first flag is false.
            Assert.Equal(new[] { "Status 205", "Status 204", "Event 203", "Error 202 - Over", "Error 201 - Over" }, rows.Select(r => r.Message));
            Assert.Equal("2026/12/13", rows[3].Date);
            // The time string is split into a date part and a time part, and the time part keeps
            // its trailing AM marker.
            Assert.Equal("10:00:01 AM", rows[3].Time);
            // A repeat count above one is shown as its number in text.
            Assert.Equal("3", rows[2].Repeats);
            Assert.Equal("Error 201 - Over -DETECTED", ErrorsToStatusInfo.ShowErrorItemToStatusInfo(items, false, true)[4].Message);
            // A null list gives null, not an empty list.
            Assert.Null(ErrorsToStatusInfo.ShowErrorItemToStatusInfo(null, true, true));
        }

        [Fact]
        public void History_list_collapses_consecutive_unknown_entries_with_the_same_text_and_blanks_single_counts()
        {
            var items = new List<ShowErrorsItem>
            {
                Item("0", "Unknown A", StatusEntryType.ERROR, "2026/12/13 10:00:00"),
                Item("-1", "Unknown A", StatusEntryType.ERROR, "2026/12/13 10:00:01"),
                Item("0", "Unknown A", StatusEntryType.ERROR, "2026/12/13 10:00:02"),
                Item("7", "Error 7", StatusEntryType.ERROR, "2026/12/13 10:00:03", 4),
                Item("0", "Unknown B", StatusEntryType.EVENT, "2026/12/13 10:00:04"),
                Item("0", "Unknown A", StatusEntryType.EVENT, "2026/12/13 10:00:05"),
                Item("x", "Odd id", StatusEntryType.EVENT, "2026/12/13 10:00:06"),
            };

            // The first three items have ids 0 and -1 and the same text, so they collapse into one
            // row with count 3 and the time of the newest of them. The later "Unknown A" follows a
            // different text, so it stays separate.
            var rows = ErrorsToStatusInfo.ShowErrorsHistoryList(items);

            Assert.Equal(new[] { "Odd id", "Unknown A", "Unknown B", "Error 7", "Unknown A" }, rows.Select(r => r.Message));
            // A count of one shows as an empty string, and the collapsed row shows "3".
            Assert.Equal(new[] { "", "", "", "4", "3" }, rows.Select(r => r.Repeats));
            // Ids -1 and "x" are both shown as "0".
            Assert.Equal(new[] { "0", "0", "0", "7", "0" }, rows.Select(r => r.ID));
            Assert.Equal("10:00:02", rows[4].Time);
        }

        [Fact]
        public void Status_dialog_holds_its_pages_switches_between_them_and_follows_the_lines_while_the_display_is_on()
        {
            // The dialog is built under the host with a child locator named "Status", and its
            // pages get it as Parent.
            var status = NewStatusDialog();

            Assert.IsType<StatusHistoryPageViewModel>(status.HistoryPage);
            Assert.IsType<StatusConditionsPageViewModel>(status.ConditionPage);
            Assert.IsType<StatusSettingsPageViewModel>(status.SettingPage);
            Assert.Same(status, status.SettingPage.Parent);
            Assert.True(status.Values["Undo"].IsReadOnly);
            Assert.True(status.Values["Redo"].IsReadOnly);

            // As the status bar opens it (ShowStatusSettings without a page name): on its first page.
            status.Activate(new ViewModelActivationInfo());
            // An activation with empty info opens the History page first, with the pages in the
            // order History, Conditions, Settings.
            Assert.Equal(new[] { status.HistoryPage, status.ConditionPage, status.SettingPage }, status.Pages);
            Assert.Same(status.HistoryPage, status.CurrentPage);
            status.ShowPage("Conditions");
            Assert.Same(status.ConditionPage, status.CurrentPage);
            status.ShowPage("History");
            Assert.Same(status.HistoryPage, status.CurrentPage);
            status.ShowPage("Settings");
            // Unlike "Conditions" and "History", the name "Settings" leaves the current page where
            // it was.
            Assert.Same(status.HistoryPage, status.CurrentPage);

            _messages.PostError(10, "Error 10 - first", StatusEntryType.ERROR);
            _messages.SetCondition(20, "Status 20 - uncal", StatusEntryType.STATUS);
            // Message follows the newest posted error and Status the newest condition. Neither
            // needs a dispatcher pump.
            Assert.Equal("Error 10 - first", status.Message);
            Assert.Equal("Status 20 - uncal", status.Status);

            // With the display off, new errors and conditions no longer update Message and Status,
            // which keep the earlier lines.
            _displayEnable.Value = false;
            _messages.PostError(11, "Error 11 - second", StatusEntryType.ERROR);
            _messages.SetCondition(21, "Status 21 - unlock", StatusEntryType.STATUS);
            Assert.Equal("Error 10 - first", status.Message);
            Assert.Equal("Status 20 - uncal", status.Status);
        }

        [Fact]
        public void Conditions_and_history_pages_list_the_message_service_on_opening_and_after_a_new_message_line()
        {
            // These lines exist before the dialog does, so the pages must read the service's
            // current content when shown.
            _messages.SetCondition(30, "Status 30 - uncal", StatusEntryType.STATUS);
            _messages.PostError(31, "Error 31 - one", StatusEntryType.ERROR);
            var status = NewStatusDialog();
            var conditions = (StatusConditionsPageViewModel)status.ConditionPage;
            var history = (StatusHistoryPageViewModel)status.HistoryPage;
            status.Activate();

            // Showing both pages loads both lists from the message service.
            status.ShowPage("Conditions");
            status.ShowPage("History");
            // A condition row is cut at " - ", so "Status 30 - uncal" becomes "Status 30". A
            // history row keeps the whole text.
            Assert.Equal(new[] { "Status 30" }, conditions.Conditions.Value.Select(r => r.Message));
            Assert.Equal(new[] { "Error 31 - one" }, history.History.Value.Select(r => r.Message));

            _messages.SetCondition(32, "Status 32 - unlock", StatusEntryType.STATUS);
            _messages.PostError(33, "Error 33 - two", StatusEntryType.ERROR);
            // New lines reach the open pages only through dispatcher work, so the test pumps
            // before checking. The newest line comes first.
            Pump(1000);
            Assert.Equal(new[] { "Status 32", "Status 30" }, conditions.Conditions.Value.Select(r => r.Message));
            Assert.Equal(new[] { "Error 33 - two", "Error 31 - one" }, history.History.Value.Select(r => r.Message));

            // Clearing on the history page also empties the message service's show-errors queue.
            history.ClearMessage_Click();
            object[] queue;
            _messages.GetShowErrorsItems(out queue);
            Assert.Empty(queue);
            Assert.Empty(history.History.Value);
        }

        [Fact]
        public void A_scpi_error_posted_twice_shows_its_repeat_count_on_the_history_page()
        {
            // The same id and text posted twice make one history row whose Repeats reads "2".
            _messages.PostError(-100, "-100,Command error", StatusEntryType.ERROR);
            _messages.PostError(-100, "-100,Command error", StatusEntryType.ERROR);
            var status = NewStatusDialog();
            status.Activate(new ViewModelActivationInfo());

            Assert.Equal(new[] { "2" }, ((StatusHistoryPageViewModel)status.CurrentPage).History.Value.Select(r => r.Repeats));
        }

        [Fact]
        public void Pop_ups_show_one_message_at_a_time_count_repeats_and_drop_empty_messages()
        {
            // The indicator is created before the first post so that the posted errors pop up in
            // Dialogs.Shown.
            var indicator = new StatusIndicatorViewModel(_host, _host.ServiceContext);

            _messages.PostError(40, "Error 40 - first", StatusEntryType.ERROR);
            // The first post opens its box at once, without any pumping.
            var first = (XMessageBox)Assert.Single(Dialogs.Shown);
            Assert.Equal("XStatusMessageBox", first.GetType().Name);
            Assert.Equal("Error 40 - first", first.Message);
            Assert.Equal(MessageBoxStyle.Error, first.Style);
            Assert.Equal(MessageBoxIcon.Error, first.Icon);

            // The repeat of error 40 adds no new box. Errors 41 and 42 wait behind the open box.
            _messages.PostError(40, "Error 40 - first", StatusEntryType.ERROR);
            _messages.PostError(41, "Status 41 - next", StatusEntryType.STATUS);
            _messages.PostError(42, "Event 42 - last", StatusEntryType.EVENT);
            // Clearing the message service's show-errors queue does not drop the waiting pop-ups,
            // since 41 and 42 still appear.
            _messages.ClearShowErrorsQueue();

            var seen = new List<XMessageBox> { first };
            // The first watch allows up to 8 s to see three boxes in all. The second allows 1.2 s
            // more and must not find a fourth. Each box closes before the next opens.
            WatchPopUps(seen, 8000, 3);
            WatchPopUps(seen, 1200, 4);
            Assert.Equal(new[] { "Error 40 - first", "Status 41 - next", "Event 42 - last" }, seen.Select(b => b.Message));
            // The box style follows the severity: ERROR gives Error, STATUS gives Warning and
            // EVENT gives Info.
            Assert.Equal(new[] { MessageBoxStyle.Error, MessageBoxStyle.Warning, MessageBoxStyle.Info }, seen.Select(b => b.Style).ToArray());
            Assert.False(first.IsOpen);
        }

        [Fact]
        public void Cls_or_display_off_clears_the_pop_up_queue_and_the_status_list_follows_the_conditions()
        {
            _messages.SetCondition(50, "Status 50 - uncal", StatusEntryType.STATUS);
            var indicator = new StatusIndicatorViewModel(_host, _host.ServiceContext);
            // The indicator's status list shows condition texts cut at " - ", newest first. It
            // follows a new condition without any pumping.
            Assert.Equal(new[] { "Status 50" }, indicator.StatusCollection.Value.Select(r => r.Message));
            _messages.SetCondition(51, "Status 51 - unlock", StatusEntryType.STATUS);
            Assert.Equal(new[] { "Status 51", "Status 50" }, indicator.StatusCollection.Value.Select(r => r.Message));

            _messages.PostError(52, "Error 52 - a", StatusEntryType.ERROR);
            _messages.PostError(53, "Error 53 - b", StatusEntryType.ERROR);
            // Cls removes both the open box and the waiting one, so nothing appears even after 1.3
            // s of dispatcher time.
            _messages.Cls();
            Assert.Empty(Dialogs.Shown);
            Pump(1300);
            Assert.Empty(Dialogs.Shown);

            _messages.PostError(54, "Error 54 - c", StatusEntryType.ERROR);
            _messages.PostError(55, "Error 55 - d", StatusEntryType.ERROR);
            // Turning the display off clears the pop-ups the same way. An error posted while it is
            // off does not pop up either.
            _displayEnable.Value = false;
            Assert.Empty(Dialogs.Shown);
            _messages.PostError(56, "Error 56 - e", StatusEntryType.ERROR);
            Pump(1300);
            Assert.Empty(Dialogs.Shown);
        }

        [Fact]
        public void Toolbar_undo_and_redo_follow_the_undo_manager_and_the_icons_follow_the_licences()
        {
            var undoManager = InstrumentServiceProvider.GetService<IUndoRedoManager>();
            // A new toolbar starts with Undo and Redo read-only and the file, Windows and
            // file-explorer icons hidden.
            var toolBar = new SaStatusToolBarViewModel(_host, _host.ServiceContext);
            Assert.True(toolBar.Values["Undo"].IsReadOnly);
            Assert.True(toolBar.Values["Redo"].IsReadOnly);
            Assert.False(toolBar.ShowFileIcon.Value);
            Assert.False(toolBar.ShowWindowsIcon.Value);
            Assert.False(toolBar.FilePanelVM.ShowFileExplorer.Value);

            int changes = 0;
            undoManager.TransactChange(() => "Change", () => changes++);
            Assert.False(toolBar.Values["Undo"].IsReadOnly);
            ((LocalActionValue)toolBar.Values["Undo"]).Execute();
            Assert.True(toolBar.Values["Undo"].IsReadOnly);
            Assert.False(toolBar.Values["Redo"].IsReadOnly);
            ((LocalActionValue)toolBar.Values["Redo"]).Execute();
            // The change action ran for the transaction and again for the redo, so the count is 2.
            // The undo did not run it.
            Assert.Equal(2, changes);
            Assert.True(toolBar.Values["Redo"].IsReadOnly);

            // A new toolbar is built after each flag change. Disk access alone shows the file
            // icon; allowing program launches as well shows the Windows icon and the file
            // explorer.
            LicenseUtil.IsDiskAccessAllowed = true;
            var fileOnly = new SaStatusToolBarViewModel(_host, _host.ServiceContext);
            Assert.True(fileOnly.ShowFileIcon.Value);
            Assert.False(fileOnly.ShowWindowsIcon.Value);
            LicenseUtil.IsLaunchingProgramsAllowed = true;
            var both = new SaStatusToolBarViewModel(_host, _host.ServiceContext);
            Assert.True(both.ShowWindowsIcon.Value);
            Assert.True(both.FilePanelVM.ShowFileExplorer.Value);
        }

        [Fact]
        public void Trigger_messages_reach_the_pop_up_only_while_the_display_is_on()
        {
            // Cast to the concrete provider so the test can raise the trigger states itself.
            var physics = (PhysicsStatusProvider)InstrumentServiceProvider.GetService<IPhysicsStatusProvider>();
            // The display is off when the trigger messages are set up.
            _displayEnable.Value = false;
            var trigger = new TriggerMessageViewModel(_host, _host.ViewLocator.CreateChild("TriggerMessages"), _host.ServiceContext);
            physics.SourceWaitingForTrigger(true);
            physics.WaitingForTrigger(true);
            // With the display off, the trigger states produce no box even after pumping.
            Pump(100);
            Assert.Empty(Dialogs.Shown);

            // With the display on, the same trigger reaches the pop-up's code, which queues the box
            // through Dispatcher.BeginInvoke(Delegate); Mono does not implement that, so it stops there.
            _displayEnable.Value = true;
            // The exception is recorded, not thrown, so its stack trace can show that the call
            // reached the view model's handler.
            var error = Record.Exception(() => physics.SourceWaitingForTrigger(true));
            Assert.IsType<NotImplementedException>(error);
            Assert.Contains("TriggerMessageViewModel.SourceWaitingForTrigger", error.StackTrace);
            // With the display off again, the same call returns without reaching the pop-up code.
            _displayEnable.Value = false;
            physics.SourceWaitingForTrigger(true);
        }

        /// <summary>Adds the pop-up boxes shown, in order, while the dispatcher runs (until <paramref name="count"/> are seen); never more than one at a time.</summary>
        private void WatchPopUps(List<XMessageBox> seen, int milliseconds, int count)
        {
            // Polls every 50 ms until the deadline passes or count boxes have been seen. Boxes are
            // compared by reference, so a box open across several polls is added once.
            for (var end = DateTime.Now.AddMilliseconds(milliseconds); DateTime.Now < end && seen.Count < count; Pump(50))
            {
                var shown = Dialogs.Shown.OfType<XMessageBox>().ToList();
                Assert.True(shown.Count <= 1);
                seen.AddRange(shown.Except(seen));
            }
        }

        private StatusViewModel NewStatusDialog()
        {
            return new StatusViewModel(null, _host, _host.ViewLocator.CreateChild("Status"), _host.ServiceContext);
        }

        private static ShowErrorsItem Item(string id, string message, StatusEntryType severity, string time, int repeats = 1)
        {
            // Repeats defaults to 1, which the history list shows as an empty count.
            return new ShowErrorsItem(new MessageOrStatusItem(id, message, time, severity), repeats);
        }

        /// <summary>Runs the dispatcher of this thread for <paramref name="milliseconds"/>.</summary>
        private static void Pump(int milliseconds)
        {
            var frame = new DispatcherFrame();
            // The timer runs at Background priority and ends the frame when it fires. PushFrame
            // therefore processes queued dispatcher work for about the given time and then
            // returns.
            var timer = new DispatcherTimer(TimeSpan.FromMilliseconds(milliseconds), DispatcherPriority.Background, (s, e) => frame.Continue = false, Dispatcher.CurrentDispatcher);
            timer.Start();
            Dispatcher.PushFrame(frame);
            // Stopped so the timer cannot fire again into a later frame.
            timer.Stop();
        }
    }
}
