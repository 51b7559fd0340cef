using System;
using System.Threading.Tasks;
using Keysight.XFramework.Presentation;

namespace Xsa.Presentation.Host.Popup
{
    public static class WarnBeforeActionPopup
    {
        /// <summary>
        /// Shows a modal Yes/No warning and runs the action only on Yes.
        /// </summary>
        public static void WarnDlgThenAction(IDialogService dialogService, string msg, Action act)
        {
            // setup the message popup
            var msgBox = new XMessageBox()
            {
                Buttons = DialogButtons.YesNo,
                Icon = MessageBoxIcon.Warning,
                Placement = Placement.CenterOnParent,
                TakeFocus = true,
                IsModal = true,
            };
            msgBox.Message = msg;
            msgBox.CloseAction = () =>
            {
                if (msgBox.Result == DialogButtons.Yes)
                {
                    // The action runs on a pool thread, so it must not touch UI objects directly.
                    Task.Factory.StartNew(act);   // start in a new thread, so as to not block GUI
                }
            };

            // show the dialog, then proceed
            dialogService.Show(msgBox);
        }
    }
}
