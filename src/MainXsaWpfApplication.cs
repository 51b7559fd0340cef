/*
 * Runs the XSA WPF application under a HostLifeCycle that manages shutdown. Run creates the
 * lifecycle, registers it as the IHostLifeCycle service and runs the base application. Afterwards
 * it records whether the exit was unexpected. The nested HostUiProxy is what the lifecycle talks
 * to: close-button state, resource state and display and application callbacks go to the host
 * object passed in, while closing, OK/Cancel prompts and miscellaneous cleanup go back to this
 * application. Window-closing events and window messages are forwarded to the lifecycle once Run
 * has created it.
 */
using System;
using System.Windows;
using System.ComponentModel;

using Keysight.XFramework.Presentation.Hosts;
using Keysight.XFramework.Common;
using Agilent.SA.InstInterfaces;
using Agilent.SA.SystemInternal;
using System.Windows.Threading;
using Xsa.Presentation.Host.Services;
using System.Diagnostics;

namespace Xsa.Presentation.Host
    {
    /// <summary>
    /// The default XSA application class
    /// </summary>
    public class MainXsaWpfApplication : MainWpfApplication
        {
        /// <summary>
        /// Null until Run; OnWindowClosing, WndProc and CompleteHostClosingOnError check for null
        /// before using it.
        /// </summary>
        private HostLifeCycle _hostLifeCycle;
        private HostUiProxy _uiProxy;
        /// <summary>
        /// Set from OnHostExited after the base run returns; when true, SafeClose skips the
        /// dispatcher and goes straight to the error shutdown path.
        /// </summary>
        private bool _unexpectedTermination;

        /// <summary>
        /// Base Constructor
        /// </summary>
        /// <param name="serviceContext"></param>
        public MainXsaWpfApplication(ServiceContext serviceContext, IHostCloseAppsUI mainHost)
            : base(serviceContext)
            {
            // Built in the constructor so it exists before Run hands it to the new HostLifeCycle.
            _uiProxy = new HostUiProxy(this, mainHost);
            }

        /// <summary>
        /// Run the base MainWpfView
        /// </summary>
        public new void Run()
            {
            _hostLifeCycle = new HostLifeCycle(_uiProxy, true, false);
            // Registered before base.Run so code that asks the service provider for IHostLifeCycle
            // during the run gets this instance.
            InstrumentServiceProvider.AddService<IHostLifeCycle>(_hostLifeCycle);
            try
                {
                 base.Run();
                }
            catch (Exception exc)
                {
                // An exception from the base run is logged and not rethrown, so OnHostExited below
                // still runs.
                MessageLogger.Instance.PublishException(this.GetType().Name + ".Run()", exc);
                }

            _unexpectedTermination = _hostLifeCycle.OnHostExited();
            }

        /// <summary>
        /// Called when the main window is closing.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void OnWindowClosing(object sender, CancelEventArgs e)
            {
            // If the user closes via the main window...
            if (_hostLifeCycle != null)
                {
                // While the host disables the close button, user closes are cancelled; once the
                // lifecycle is exiting, its own close must go through.
                if (_uiProxy.DisableCloseButton && !_hostLifeCycle.IsExiting)
                    {
                    e.Cancel = true;
                    return;
                    }

                // Only the main window's close is passed to the lifecycle; other windows close
                // without it.
                if (sender == Application.Current.MainWindow)
                    {
                    _hostLifeCycle.OnHostUIClosing(e);
                    }
                }
            }

        protected override IntPtr WndProc(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
            {
            // Every window message goes to the lifecycle, which returns the result. Before Run
            // creates it, Zero is returned and handled is left untouched.
            return _hostLifeCycle != null ? _hostLifeCycle.WndProc((uint)msg, wParam, lParam, System.IntPtr.Zero) : System.IntPtr.Zero;
            }

        /// <summary>
        /// Safely close my application 
        /// </summary>
        private void SafeClose()
            {
            // Is Dispatcher available? (may be closed)
            if (this.Dispatcher == null || _unexpectedTermination)
                {
                // With no dispatcher, or after an unexpected termination, the window cannot be
                // closed normally, so the fallback shutdown is used.
                CompleteHostClosingOnError();
                }
            //can't continue with this call or the Invoke call will never return.
            else if (this.Dispatcher.CheckAccess())
                {
                if (this.MainWindow == null) //should never be true. MainWindow is a Microsoft property that is null only when the Dispatcher is null.
                    {
                    CompleteHostClosingOnError();
                    return;
                    }

                //hide close confirmation dialogs on application shutdown.
                this.MainWindow.Hide();
                // Hiding first keeps the window off screen while Close runs, so any close prompts
                // stay hidden.
                this.MainWindow.Close();
                }
            else
                {
                // From another thread the call is queued asynchronously to the UI thread, where
                // CheckAccess succeeds and the window is closed there; the caller does not wait.
                this.Dispatcher.BeginInvoke(new Action(() => { SafeClose(); }));
                }
            }
        private void CompleteHostClosingOnError()
            {
            // If the lifecycle's exit is already under way, a fresh CancelEventArgs restarts its
            // closing step. Otherwise WPF's Application.Shutdown ends the process.
            if (_hostLifeCycle != null && _hostLifeCycle.IsExiting)
                {
                DebugReport("CompleteHostClosingOnError()", "Trying to continue with incomplete HostLifeCycle exit processing");
                // Try to continue with the HostLifeCycle shutdown
                _hostLifeCycle.OnHostUIClosing(new CancelEventArgs());
                }
            else
                {
                DebugReport("CompleteHostClosingOnError()", "Exit requested but can't invoke normal process, invoking WindowsApplication.Shutdown()");
                Application.Current.Shutdown();		// Terminate.
                }
            }

        private bool ShowOkCancelMessage(string msg, string title)
            {
            MessageBoxResult result;
            if (Dispatcher.CheckAccess())
                {
                // Preset to OK so an exception from MessageBox falls through to a true result; the
                // other branch does the same by presetting isOk.
                result = MessageBoxResult.OK;
                try
                    {
                    // Without a main window the box is shown unowned, because the overload with an
                    // owner needs a window.
                    if (MainWindow == null)
                        {
                        result = MessageBox.Show(msg, title, MessageBoxButton.OKCancel);
                        }
                    else
                        {
                        result = MessageBox.Show(MainWindow, msg, title, MessageBoxButton.OKCancel);
                        }
                    }
                catch (Exception exc)
                    {
                    MessageLogger.Instance.PublishException(
                        string.Format("{0}.ShowOkCancelMessage('{1}') exception - assuming 'OK' chosen and proceeding",
                            GetType().Name,
                            msg),
                        exc);
                    }

                return result == MessageBoxResult.OK;
                }
            else
                {
                bool isOk = true;
                try
                    {
                    DispatcherOperation op = Dispatcher.BeginInvoke(
                        (Func<MessageBoxResult>)(() => MessageBox.Show(MainWindow, msg, title, MessageBoxButton.OKCancel))
                        );

                    // Blocks the calling thread until the UI thread has shown the dialog and the
                    // user has answered, which makes the cross-thread call behave synchronously.
                    op.Wait();
                    isOk = (MessageBoxResult)op.Result == MessageBoxResult.OK;
                    }
                catch (Exception exc)
                    {
                    MessageLogger.Instance.PublishException(
                        string.Format("{0}.ShowOkCancelMessage('{1}') exception - assuming 'OK' chosen and proceeding",
                            GetType().Name,
                            msg),
                        exc);
                    }
                return isOk;
                }
            }

        //Callback for UI program close.
        private void CloseMiscellaneousProcesses()
            {
            //NOP
            }

        /// <summary>
        /// Diagnostic method - write debug info to Instrument Diagnostics tab as a code marker and the Trace category
        /// </summary>
        /// <param name="context"></param>
        /// <param name="msg"></param>
        private void DebugReport(string context, string msg)
            {
            string reportStr = $"{context} - {msg}";
            // Uses a diagnostics code marker when that service is registered, and falls back to a
            // Trace line only when it is not.
            var diagRuntimeData = InstrumentServiceProvider.GetService<IDiagRuntimeData>();
            if (diagRuntimeData != null)
                {
                diagRuntimeData.AddCodeMarker(DiagRuntimeCategory.HOST, GetType().Name + "." + reportStr);
                }
            else
                {
                System.Diagnostics.Trace.WriteLine(reportStr, this.GetType().Name);
                }
            }


        /// <summary>
        /// Adapter passed to HostLifeCycle. It lets the lifecycle reach the application's private
        /// SafeClose, ShowOkCancelMessage and CloseMiscellaneousProcesses, and delegates the rest
        /// to the host object.
        /// </summary>
        class HostUiProxy : IHostCloseAppsUI
            {
            private MainXsaWpfApplication _mainApp;
            private IHostCloseAppsUI _mainHost;

            public HostUiProxy(MainXsaWpfApplication mainform, IHostCloseAppsUI mainHost)
                {
                _mainApp = mainform;
                _mainHost = mainHost;
                }
            #region IHostCloseAppsUI
            public bool DisableCloseButton
                {
                get
                    {
                    return _mainHost.DisableCloseButton;
                    }
                }


            public bool AllHostResourcesReleased
                {
                get
                    {
                    return _mainHost.AllHostResourcesReleased;
                    }
                }

            public void OnApplicationsClosed()
                {
                _mainHost.OnApplicationsClosed();
                }

            public void SafeClose()
                {
                _mainApp.SafeClose();
                }

            public void StopDisplayUpdates()
                {
                _mainHost.StopDisplayUpdates();
                }
            #endregion IHostCloseAppsUI

            #region IHostUI

            public bool ShowOkCancelMessage(string msg, string title)
                {
                return _mainApp.ShowOkCancelMessage(msg, title);
                }

            public void CloseMiscellaneousProcesses()
                {
                _mainApp.CloseMiscellaneousProcesses();
                }
            #endregion IHostUI

            }
        }
    }
