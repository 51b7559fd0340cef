// Stand-in for the UI framework's shell, input and help service interfaces
// (Keysight.XFramework.Presentation.Hosts), with plain shell and input managers that keep their state.
namespace Keysight.XFramework.Presentation.Hosts
{
    using System;

    public interface IShell
    {
        void SetWindowTitle(string title);
    }

    /// <summary>The host window's shell: keeps the title and tells the window when it changes.</summary>
    public class Shell : IShell
    {
        public event EventHandler TitleChanged;

        public string Title { get; private set; }

        public void SetWindowTitle(string title)
        {
            Title = title;
            EventHandler handler = TitleChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }

    [Flags]
    public enum SuspendBehavior
    {
        None = 0x0,
        HideComponent = 0x1,
        Blur = 0x2,
    }

    public interface IInputManager
    {
        void SuspendInput(bool suspend);

        void SuspendInput(bool suspend, SuspendBehavior behavior, string message, string description);

        void SuspendTouchInput(bool suspend);
    }

    /// <summary>
    /// Keeps whether user input and touch input are suspended, and how the suspension is shown;
    /// the host window follows <see cref="Changed"/>.
    /// </summary>
    public class InputManager : IInputManager
    {
        public event EventHandler Changed;

        public bool IsInputSuspended { get; private set; }

        public bool IsTouchSuspended { get; private set; }

        public SuspendBehavior Behavior { get; private set; }

        public string Message { get; private set; }

        public string Description { get; private set; }

        public void SuspendInput(bool suspend)
        {
            SuspendInput(suspend, SuspendBehavior.None, null, null);
        }

        /// <summary>Releasing input also drops the behaviour and the texts of the last suspension.</summary>
        public void SuspendInput(bool suspend, SuspendBehavior behavior, string message, string description)
        {
            IsInputSuspended = suspend;
            Behavior = suspend ? behavior : SuspendBehavior.None;
            Message = suspend ? message : null;
            Description = suspend ? description : null;
            OnChanged();
        }

        public void SuspendTouchInput(bool suspend)
        {
            IsTouchSuspended = suspend;
            OnChanged();
        }

        private void OnChanged()
        {
            EventHandler handler = Changed;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }

    public interface IHelpService
    {
        /// <summary>Shows the general help.</summary>
        void ShowHelp();

        /// <summary>Shows the help of the given view model.</summary>
        void ShowHelp(IViewModel viewModel);
    }
}
