// Stand-in for the UI framework's on-screen keyboard dialog (Keysight.XFramework.Presentation.KeyboardDialogViewModel):
// a dialog that edits a text coupled to a value, checks it, and writes it back when the user confirms.
namespace Keysight.XFramework.Presentation
{
    using System;

    using Keysight.XFramework.Common;

    public class KeyboardDialogViewModel : DialogViewModelBase
    {
        private readonly LocalValue<string> m_coupledValue;
        private readonly Func<string, string> m_validate;
        private readonly Action m_closeAction;

        public enum EnterKeyBehavior
        {
            /// <summary>Enter confirms and closes when the text passes the check.</summary>
            CloseIfValid,
        }

        private KeyboardDialogViewModel(LocalValue<string> coupledValue, string text, bool selectAll, string title, ServiceContext serviceContext,
            IViewModel parent, string enterLabel, EnterKeyBehavior enterKeyBehavior, Func<string, string> validate, Action closeAction)
            : base(parent, parent != null && parent.ViewLocator != null ? parent.ViewLocator.CreateChild("Keyboard") : null, serviceContext)
        {
            m_coupledValue = coupledValue;
            m_validate = validate;
            m_closeAction = closeAction;
            Text = text;
            Initialize();
            Name.Value = title;
        }

        /// <summary>The keyboard opened last.</summary>
        public static KeyboardDialogViewModel Instance { get; private set; }

        public string Text { get; set; }

        /// <summary>What the check said about the last confirmed text; null when it passed.</summary>
        public string ErrorMessage { get; private set; }

        /// <summary>How the user closed the keyboard: OK when the text was taken, No when it was dismissed.</summary>
        public DialogButtons ModalButton { get; private set; }

        /// <summary>
        /// Opens a keyboard on <paramref name="text"/>; a confirmed text that <paramref name="validate"/> accepts (returns null for)
        /// is written to <paramref name="coupledValue"/>; <paramref name="closeAction"/> runs when the keyboard closes.
        /// </summary>
        public static KeyboardDialogViewModel OpenCoupled(LocalValue<string> coupledValue, string text, bool selectAll, string title, ServiceContext serviceContext,
            IViewModel parent, string enterLabel, EnterKeyBehavior enterKeyBehavior, Func<string, string> validate, Action closeAction)
        {
            KeyboardDialogViewModel keyboard = new KeyboardDialogViewModel(coupledValue, text, selectAll, title, serviceContext, parent, enterLabel, enterKeyBehavior, validate, closeAction);
            Instance = keyboard;
            keyboard.DialogService.ShowDialog(keyboard, parent);
            return keyboard;
        }

        /// <summary>OK takes the text if it passes the check (else the keyboard stays open); any other answer dismisses it.</summary>
        public override void ModalResult(DialogButtons result)
        {
            if (result == DialogButtons.OK)
            {
                ErrorMessage = m_validate == null ? null : m_validate(Text);
                NotifyOfPropertyChange("ErrorMessage");
                if (ErrorMessage != null)
                {
                    return;
                }
                if (m_coupledValue != null)
                {
                    m_coupledValue.Value = Text;
                }
                ModalButton = DialogButtons.OK;
            }
            else
            {
                ModalButton = DialogButtons.No;
            }
            Close();
        }

        internal override void OnClosed()
        {
            if (ModalButton == DialogButtons.None)
            {
                ModalButton = DialogButtons.No;
            }
            if (m_closeAction != null)
            {
                m_closeAction();
            }
        }
    }
}
