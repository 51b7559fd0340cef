// Stand-in for the UI framework's event helpers (Keysight.XFramework.Common): an event compressor and
// a connection manager that subscribes a set of handlers at most once.
namespace Keysight.XFramework.Common
{
    using System;
    using System.Windows.Threading;

    // Start() runs the action once on the dispatcher, the delay after the first Start of a burst;
    // further Starts before then add nothing.
    public class EventCompressor
    {
        private readonly DispatcherTimer m_timer;
        private readonly Action m_action;

        public EventCompressor(Dispatcher dispatcher, TimeSpan delay, Action action)
        {
            m_action = action;
            m_timer = new DispatcherTimer(DispatcherPriority.Normal, dispatcher);
            m_timer.Interval = delay;
            m_timer.Tick += OnTick;
        }

        public void Start()
        {
            if (!m_timer.IsEnabled)
            {
                m_timer.Start();
            }
        }

        private void OnTick(object sender, EventArgs e)
        {
            m_timer.Stop();
            m_action();
        }
    }

    // Connect runs the connect action unless connected already; Disconnect (and Dispose) runs the
    // disconnect action if connected.
    public class SingleEventConnectionManager : IDisposable
    {
        private readonly Action m_connect;
        private readonly Action m_disconnect;

        public SingleEventConnectionManager(Action connect, Action disconnect)
        {
            m_connect = connect;
            m_disconnect = disconnect;
        }

        public bool IsConnected { get; private set; }

        public void Connect()
        {
            if (!IsConnected)
            {
                m_connect();
                IsConnected = true;
            }
        }

        public void Disconnect()
        {
            if (IsConnected)
            {
                m_disconnect();
                IsConnected = false;
            }
        }

        public void Dispose()
        {
            Disconnect();
        }
    }
}
