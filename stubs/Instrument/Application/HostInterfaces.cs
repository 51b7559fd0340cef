// Stand-in for the instrument core's interfaces that a presentation host implements or reads (Agilent.SA.InstInterfaces).
namespace Agilent.SA.InstInterfaces
{
    using System;
    using System.IO;
    using System.Text;

    public interface IHostPresentation
    {
        void SetApplicationIcon(System.Drawing.Icon icon);
    }

    public interface IContainerForm
    {
        event EventHandler Activated;

        bool IsUIThread();

        bool IsPopupWindowPresent();

        Exception SaveScreenImage(string path);

        Exception SaveScreenImage(Stream stream);

        bool ShowLogin();
    }

    public interface ISystemExit
    {
        event EventHandler PrepareForExit;
    }

    public interface IPreClientLoader
    {
        void PreLoad(IApplicationInfo ai);
    }

    public interface IMessageBoard
    {
        void ShowMessageBoard(string caption);

        void ShowMessage(string msg);

        void ShowMessage(StringBuilder sb);

        void ReleaseMessageBoard();

        void ShowStartupCompleteNotifications();
    }

    public interface IHostLifeCycle
    {
        bool IsExiting { get; }
    }

    public interface IPopupEventHandlers
    {
        bool WaitingForTriggerPopupEnabled { get; set; }

        void ShowWaitingForTriggerPopup(object sender, EventArgs e);

        void ClearWaitingForTriggerPopup(object sender, EventArgs e);

        void ShowSourceWaitingForTriggerPopup(object sender, EventArgs e);

        void ClearSourceWaitingForTriggerPopup(object sender, EventArgs e);

        void ShowERCPopup(object sender, EventArgs e);

        void ClearERCPopup(object sender, EventArgs e);
    }

    // A VSA measurement that runs locally.
    public interface ILocalVsa
    {
        void Background();
    }
}
