/*
 * Tests the host's close life cycle in HostLifeCycle against a recording host UI, the round trip
 * of theme enums through the screen-capture converter, and the program's start without WPF.
 * RecordingHostUI logs each callback in Calls and sets events, so a test can hold the sequence at
 * StopDisplayUpdates and see when SafeClose ends it. Its SafeClose re-enters
 * LifeCycle.OnHostUIClosing, so LifeCycle must be set before any close begins. Waits of 5000 ms
 * keep a stalled sequence from hanging a test.
 */
namespace Xsa.Presentation.Host.Tests
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Threading;

    using Keysight.SA.Data;
    using Keysight.XFramework.Presentation.Infrastructure;
    using Xsa.Presentation.Converters;
    using Xsa.Presentation.Host.Services;
    using Xunit;

    /// <summary>The host's close life cycle, its save/recall service and the start.</summary>
    public class Issue9HostTests
    {
        /// <summary>
        /// Passed to WndProc as the session-end message; the second test expects this message, not
        /// 0x0010, to start the close sequence.
        /// </summary>
        private const uint WM_QUERYENDSESSION = 0x0011;

        [Fact]
        public void User_close_is_held_runs_the_sequence_in_order_once_and_lets_the_second_close_through()
        {
            var ui = new RecordingHostUI();
            // As MainXsaWpfApplication.Run creates it.
            var lifeCycle = ui.LifeCycle = new HostLifeCycle(ui, true, false);
            // Makes StopDisplayUpdates block, so the second close below arrives while the sequence
            // is still running.
            ui.HoldDisplayStop = true;
            var userClose = new CancelEventArgs();

            lifeCycle.OnHostUIClosing(userClose);
            Assert.True(ui.DisplayStopReached.WaitOne(5000));
            var closeDuringSequence = new CancelEventArgs();
            // A close during the sequence must also be cancelled and must not start a second
            // sequence; the exact Calls list below shows each step only once.
            lifeCycle.OnHostUIClosing(closeDuringSequence);
            ui.ReleaseDisplayStop.Set();

            // SafeClose sets WindowClosed only after its own re-entrant close returns, and the
            // last Calls entry shows that close was let through.
            Assert.True(ui.WindowClosed.WaitOne(5000));
            Assert.True(userClose.Cancel);
            Assert.True(closeDuringSequence.Cancel);
            Assert.True(lifeCycle.IsExiting);
            Assert.Equal(new[] { "StopDisplayUpdates", "OnApplicationsClosed", "CloseMiscellaneousProcesses", "SafeClose: window closed" }, ui.Calls);
            // Once the sequence has run, the host's exit is expected, so OnHostExited returns
            // false.
            Assert.False(lifeCycle.OnHostExited());
        }

        [Fact]
        public void Host_ending_without_the_sequence_is_an_unexpected_termination_and_only_a_session_end_starts_it()
        {
            var ui = new RecordingHostUI();
            var lifeCycle = ui.LifeCycle = new HostLifeCycle(ui, true, false);

            // Message 0x0010 returns zero and leaves IsExiting false, so a host exit afterwards
            // counts as unexpected and OnHostExited returns true.
            Assert.Equal(IntPtr.Zero, lifeCycle.WndProc(0x0010, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero));
            Assert.False(lifeCycle.IsExiting);
            Assert.True(lifeCycle.OnHostExited());

            Assert.Equal(IntPtr.Zero, lifeCycle.WndProc(WM_QUERYENDSESSION, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero));
            Assert.True(ui.WindowClosed.WaitOne(5000));
            Assert.True(lifeCycle.IsExiting);
            Assert.Contains("OnApplicationsClosed", ui.Calls);
        }

        [Fact]
        public void Each_ui_theme_maps_to_its_screen_capture_theme_and_back()
        {
            // Every enum value is checked, so a UiTheme without a ScreenCaptureTheme of the same
            // name fails here.
            foreach (UiTheme theme in Enum.GetValues(typeof(UiTheme)))
            {
                ScreenCaptureTheme capture = ThemeToScreenCaptureConverter.ConvertTheme(theme);
                Assert.Equal(theme.ToString(), capture.ToString());
                Assert.Equal(theme, ThemeToScreenCaptureConverter.ConvertScreenCapture(capture));
            }
        }

        [Fact]
        public void Start_as_the_README_gives_it_exits_1_with_Bootstrappers_wrapped_error_and_its_cause()
        {
            var error = new StringWriter();
            TextWriter console = Console.Error;
            // Redirects standard error so Main's output can be read; the finally block restores it
            // even if Main throws.
            Console.SetError(error);
            int exitCode;
            try
            {
                exitCode = InstrumentHost.Program.Main(new string[0]);
            }
            finally
            {
                Console.SetError(console);
            }

            // RemoveEmptyEntries drops blank lines, so lines[0] is the wrapped message and
            // lines[1] its cause.
            string[] lines = error.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal(1, exitCode);
            Assert.Equal("Bootstrapper failed to load host '" + InstrumentHost.Program.HostName + "'. See inner exception.", lines[0]);
            Assert.StartsWith("  caused by System.TypeLoadException", lines[1]);
            // The output must name PresentationFramework, the WPF assembly, somewhere in the error
            // text.
            Assert.Contains("PresentationFramework", error.ToString());
        }

        /// <summary>
        /// The host UI as UxaHost's and MainXsaWpfApplication's proxies join it: closing the
        /// applications releases the host's resources, and SafeClose closes the window, which
        /// raises the window's closing again.
        /// </summary>
        private sealed class RecordingHostUI : IHostCloseAppsUI
        {
            public readonly List<string> Calls = new List<string>();
            public readonly ManualResetEvent DisplayStopReached = new ManualResetEvent(false);
            public readonly ManualResetEvent ReleaseDisplayStop = new ManualResetEvent(false);
            public readonly ManualResetEvent WindowClosed = new ManualResetEvent(false);
            /// <summary>
            /// Must be set before any close, because SafeClose calls back into it.
            /// </summary>
            public HostLifeCycle LifeCycle;
            public bool HoldDisplayStop;

            public bool DisableCloseButton { get { return false; } }

            public bool AllHostResourcesReleased { get; private set; }

            public void StopDisplayUpdates()
            {
                Calls.Add("StopDisplayUpdates");
                DisplayStopReached.Set();
                if (HoldDisplayStop)
                {
                    // The wait is bounded, so the sequence still goes on after 5 s if the test
                    // never releases it.
                    ReleaseDisplayStop.WaitOne(5000);
                }
            }

            public void OnApplicationsClosed()
            {
                AllHostResourcesReleased = true;
                Calls.Add("OnApplicationsClosed");
            }

            public void CloseMiscellaneousProcesses()
            {
                Calls.Add("CloseMiscellaneousProcesses");
            }

            public void SafeClose()
            {
                // Fresh arguments each time; Cancel after the call shows whether the life cycle
                // held the window or let it close.
                var close = new CancelEventArgs();
                LifeCycle.OnHostUIClosing(close);
                Calls.Add(close.Cancel ? "SafeClose: window held" : "SafeClose: window closed");
                WindowClosed.Set();
            }

            public bool ShowOkCancelMessage(string msg, string title)
            {
                Calls.Add("ShowOkCancelMessage");
                // Answers as if OK were chosen; the first test's exact Calls list shows it is not
                // reached during a user close.
                return true;
            }
        }
    }
}
