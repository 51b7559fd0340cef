// Stand-in for the UI framework's WPF application (Keysight.XFramework.Presentation.Hosts.MainWpfApplication):
// it opens the main window, initializes the host plug-in, has it create the host view model and shows it there, and
// passes the window's closing, its messages and its keys on. WPF: built, not run here.
namespace Keysight.XFramework.Presentation.Hosts
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Interop;

    using Keysight.XFramework.Common;
    using Keysight.XFramework.Common.Infrastructure;
    using Keysight.XFramework.Presentation.InterPlugin;

    public class MainWpfApplication : Application
    {
        /// <summary>Registers the window's shell and input manager in the context when it has none.</summary>
        public MainWpfApplication(ServiceContext serviceContext)
        {
            ServiceContext = serviceContext;
            if (serviceContext.Get<IShell>() == null)
            {
                serviceContext.RootContext.Add<IShell>(new Shell());
            }
            if (serviceContext.Get<IInputManager>() == null)
            {
                serviceContext.RootContext.Add<IInputManager>(new InputManager());
            }
            ShutdownMode = ShutdownMode.OnMainWindowClose;
        }

        public ServiceContext ServiceContext { get; private set; }

        /// <summary>Opens the main window and runs the message loop until the window closes.</summary>
        public new void Run()
        {
            Window window = new Window();
            MainWindow = window;
            window.Closing += OnWindowClosing;
            window.SourceInitialized += (sender, e) => HwndSource.FromHwnd(new WindowInteropHelper(window).Handle).AddHook(WndProc);
            PresentationTraceSources.DataBindingSource.Listeners.Add(new BindingHelper.ErrorListener());

            Shell shell = ServiceContext.Get<IShell>() as Shell;
            if (shell != null)
            {
                shell.TitleChanged += (sender, e) => window.Title = shell.Title;
            }

            // The host plug-in registered in the context is initialized, then creates the host view
            // model once the window exists.
            IHostPluginViewModelApi hostPlugin = ServiceContext.Get<IHostPluginViewModelApi>();
            if (hostPlugin is PluginApi)
            {
                ((PluginApi)hostPlugin).InitializePlugin();
            }
            IViewModel host = hostPlugin != null ? hostPlugin.CreateHostViewModel(ServiceContext) : ServiceContext.Get<IHostViewModel>();
            window.DataContext = host;
            InstrumentHostViewModel instrumentHost = host as InstrumentHostViewModel;
            if (instrumentHost != null)
            {
                window.PreviewKeyUp += (sender, e) => instrumentHost.KeyUpPreview(e);
                window.KeyUp += (sender, e) => instrumentHost.KeyUp(e);
                window.KeyDown += (sender, e) => instrumentHost.KeyDown(e);
            }

            base.Run(window);
        }

        protected virtual void OnWindowClosing(object sender, CancelEventArgs e)
        {
        }

        /// <summary>The main window's messages; the base handles none.</summary>
        protected virtual IntPtr WndProc(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            return IntPtr.Zero;
        }
    }
}
