using System;
using System.ComponentModel;
using System.Threading;
using Agilent.SA.InstInterfaces;

namespace Xsa.Presentation.Host.Services
{
    /// <summary>
    /// Closes the host in order: when the main window is asked to close, the window is held open,
    /// the display updates are stopped, the applications are closed, the other processes are
    /// closed, and only then is the window closed, that second close being let through.
    /// </summary>
    public class HostLifeCycle : IHostLifeCycle
    {
        // Sent by Windows when the session ends (shutdown or log off): the host closes as for a
        // user close, even while its close button is disabled.
        private const uint WM_QUERYENDSESSION = 0x0011;

        private readonly object _sync = new object();
        private IHostCloseAppsUI _ui;
        private bool _closeOnWorkerThread;
        private bool _confirmExit;
        private bool _isExiting;
        private bool _sequenceRunning;
        private bool _readyToClose;
        private int _nextStep;

        /// <summary>
        /// With closeOnWorkerThread the close sequence runs on its own thread, so the window's
        /// closing event returns before the sequence closes the window again; with confirmExit the
        /// user is asked first.
        /// </summary>
        public HostLifeCycle(IHostCloseAppsUI ui, bool closeOnWorkerThread, bool confirmExit)
        {
            _ui = ui;
            _closeOnWorkerThread = closeOnWorkerThread;
            _confirmExit = confirmExit;
        }

        /// <summary>
        /// True from the start of the close sequence on.
        /// </summary>
        public bool IsExiting
        {
            get { lock (_sync) { return _isExiting; } }
        }

        /// <summary>
        /// Called when the main window closes, and again to resume an exit under way. The first
        /// close is cancelled and starts the sequence; while the sequence runs, closes are
        /// cancelled; the close that the sequence asks for at its end is let through.
        /// </summary>
        public void OnHostUIClosing(CancelEventArgs e)
        {
            lock (_sync)
            {
                if (_readyToClose)
                {
                    e.Cancel = false;
                    return;
                }

                e.Cancel = true;
                if (_sequenceRunning)
                {
                    return;
                }

                if (!_isExiting && _confirmExit && !_ui.ShowOkCancelMessage("Close the application?", "Exit"))
                {
                    return;
                }

                _isExiting = true;
                _sequenceRunning = true;
            }

            if (_closeOnWorkerThread)
            {
                Thread thread = new Thread(RunCloseSequence);
                thread.Name = "HostLifeCycle";
                thread.IsBackground = true;
                thread.Start();
            }
            else
            {
                RunCloseSequence();
            }
        }

        /// <summary>
        /// Called when the host's message loop has ended: true when the host ended without the
        /// close sequence having released its resources (an unexpected termination).
        /// </summary>
        public bool OnHostExited()
        {
            return !_ui.AllHostResourcesReleased;
        }

        /// <summary>
        /// The main window's messages: a close request starts the close sequence. Returns zero.
        /// </summary>
        public IntPtr WndProc(uint msg, IntPtr wParam, IntPtr lParam, IntPtr hwnd)
        {
            if (msg == WM_QUERYENDSESSION)
            {
                OnHostUIClosing(new CancelEventArgs());
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// Runs the steps not yet done, so a resumed exit goes on where it stopped.
        /// </summary>
        private void RunCloseSequence()
        {
            try
            {
                Action[] steps = { _ui.StopDisplayUpdates, _ui.OnApplicationsClosed, _ui.CloseMiscellaneousProcesses };
                for (; _nextStep < steps.Length; _nextStep++)
                {
                    steps[_nextStep]();
                }

                lock (_sync)
                {
                    _readyToClose = true;
                }
            }
            finally
            {
                lock (_sync)
                {
                    _sequenceRunning = false;
                }
            }

            _ui.SafeClose();
        }
    }
}
