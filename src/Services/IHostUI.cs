namespace Xsa.Presentation.Host.Services
{
    /// <summary>
    /// What the host's life cycle asks of the host UI while the host closes.
    /// </summary>
    public interface IHostUI
    {
        /// <summary>
        /// Asks the user; true when OK is chosen.
        /// </summary>
        bool ShowOkCancelMessage(string msg, string title);

        /// <summary>
        /// Closes the processes the UI started besides the host.
        /// </summary>
        void CloseMiscellaneousProcesses();
    }
}
