namespace Xsa.Presentation.Host.Services
{
    /// <summary>
    /// The host UI as the life cycle closes it: the applications first, then the window.
    /// </summary>
    public interface IHostCloseAppsUI : IHostUI
    {
        bool DisableCloseButton { get; }

        /// <summary>
        /// True once the applications have been closed and the host's resources released.
        /// </summary>
        bool AllHostResourcesReleased { get; }

        /// <summary>
        /// Closes the applications and tells the instrument core that the host exits.
        /// </summary>
        void OnApplicationsClosed();

        /// <summary>
        /// Closes the window without asking any questions.
        /// </summary>
        void SafeClose();

        void StopDisplayUpdates();
    }
}
