// Stand-in for the instrument core's GPIB remote/local service and SCPI server (Agilent.SA.InstInterfaces).
namespace Agilent.SA.InstInterfaces
{
    using System;

    public interface IGpibService
    {
        event EventHandler GpibStatusChanged;

        bool IsRemote { get; set; }
        bool IsLocalLockout { get; }
    }

    // Holds the remote and local-lockout states; a change of either raises GpibStatusChanged.
    public class GpibService : IGpibService
    {
        private bool _isRemote;
        private bool _isLocalLockout;

        public event EventHandler GpibStatusChanged;

        public bool IsRemote
        {
            get { return _isRemote; }
            set
            {
                if (_isRemote != value)
                {
                    _isRemote = value;
                    RaiseChanged();
                }
            }
        }

        public bool IsLocalLockout
        {
            get { return _isLocalLockout; }
            set
            {
                if (_isLocalLockout != value)
                {
                    _isLocalLockout = value;
                    RaiseChanged();
                }
            }
        }

        private void RaiseChanged()
        {
            var handler = GpibStatusChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }

    public interface IScpiServer
    {
    }

    public interface IScpiSession
    {
        SessionInfo SessionInfo { get; }
    }

    // The ports and HiSLIP device number the SCPI server listens on.
    public class SessionInfo
    {
        public int TelnetPort { get; set; }
        public int SocketPort { get; set; }
        public int HiSlipDeviceNumber { get; set; }
    }

    // Null SessionInfo means the server has not started its sessions yet.
    public class ScpiServer : IScpiServer, IScpiSession
    {
        public SessionInfo SessionInfo { get; set; }
    }
}
