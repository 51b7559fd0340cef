/*
 * Dialog page for changing the LXI web password. Three local string parameters hold the old, new
 * and retyped entries and are shown as labeled values, next to actions for setting a new password
 * or restoring the default. OnSetPassword checks the old password, then checks that the new one
 * differs from it and matches the retyped one, and only then writes it through the LXI website
 * data. Errors and confirmations appear as message boxes through the dialog service, and a locale
 * hook keeps the button text current.
 */
using System;

using Agilent.SA.Application.ResourceCatalog;

using Keysight.SA.Data;

using Keysight.XFramework.Presentation;
using Keysight.XFramework.Common;

namespace Xsa.Presentation.Host
{
    [View(typeof(WebPasswordResetView))]
    class WebPasswordResetViewModel : DialogPageViewModelEx
    {
        /// <summary>
        /// These fields belong to this page, not the shared view data; OnSetPassword reads them and
        /// empties them after most attempts.
        /// </summary>
        IStringParameter _oldPassword;
        IStringParameter _newPassword;
        IStringParameter _retypedPassword;

        /// <summary>
        /// Keys given to the three string parameters.
        /// </summary>
        const string Old = "Old";
        const string New = "New";
        const string Retyped = "Retyped";

        public WebPasswordResetViewModel(IViewDataEx model, IViewModel parent, Locator viewLocator, ServiceContext serviceContext)
            : base(model, parent, viewLocator, serviceContext)
        {
            if (GetType() == typeof(WebPasswordResetViewModel))
            {
                Initialize();
            }
        }

        /// <summary>
        /// The text is read on every get, so raising a property change after a locale switch makes
        /// the view show the new translation.
        /// </summary>
        public string SetPasswordText
        {
            get { return SoftpanelResources.SetPassword; }
        }

        protected void Initialize()
        {
            base.Initialize();
            
            // All three start empty, so pressing Set before typing anything verifies an empty old
            // password.
            _oldPassword = new StringParameter();
            _oldPassword.Key = Old;
            _oldPassword.Value = "";

            _newPassword = new StringParameter();
            _newPassword.Key = New;
            _newPassword.Value = "";

            _retypedPassword = new StringParameter();
            _retypedPassword.Key = Retyped;
            _retypedPassword.Value = "";


            ActionValue avSetDefaultPassword = new ActionValue("SetDefault", null);
            avSetDefaultPassword.LabelFunc = () => { return SoftpanelResources.Methods.SetDefault(); };
            avSetDefaultPassword.Action = OnDefaultPassword;
            AddValue(avSetDefaultPassword);

            ActionValue avSetPassword = new ActionValue("SetPassword", null);
            avSetPassword.LabelFunc = () => { return SoftpanelResources.Methods.Set(); };
            avSetPassword.Action = OnSetPassword;
            AddValue(avSetPassword);

            LocalStringValue webPasswordMessage = new LocalStringValue("WebPasswordMessage");
            webPasswordMessage.Value = SoftpanelResources.WebPasswordMessage;
            AddValue(webPasswordMessage);

            StringParamValue stmOldPassword = new StringParamValue(_oldPassword, null);
            stmOldPassword.LabelFunc = () => { return SoftpanelResources.Methods.OldPassword(); };
            AddValue(stmOldPassword);

            StringParamValue stmNewPassword = new StringParamValue(_newPassword, null);
            stmNewPassword.LabelFunc = () => { return SoftpanelResources.Methods.NewPassword(); };
            AddValue(stmNewPassword);

            StringParamValue stmRetypedPassword = new StringParamValue(_retypedPassword, null);
            stmRetypedPassword.LabelFunc = () => { return SoftpanelResources.Methods.RetypeNewPassword(); };
            AddValue(stmRetypedPassword);

            // The locale hook is installed only when a locale value exists.
            DependencyValue localeValue = ValueUtils.LocaleValue;
            if (localeValue != null)
            {
                localeValue.ChangedAction = delegate()
                {
                    Action action = delegate()
                    {
                        NotifyOfPropertyChange(() => SetPasswordText);
                    };

                    // The property-change notice is raised on the dispatcher thread; from any
                    // other thread it is queued with BeginInvoke.
                    if (Dispatcher.CheckAccess())
                        action();
                    else
                        Dispatcher.BeginInvoke(action);
                };
            }

            Name.GetFunction = () => { return SoftpanelResources.WebPasswordReset; };
        }

        void OnDefaultPassword()
        {
            try
            {
                // Sets the built-in default with no check of the old password; if this throws, the
                // error is shown and the page stays where it is.
                Keysight.Ccl.Api.Lxi.WebSiteData.Instance.CreatePasswordData().SetPassword("<default-web-password>");
                ShowMessage(SoftpanelResources.PasswordReset);
                SwitchPage(Parent);
            }
            catch (Exception E)
            {
                ShowError(E.Message);
            }
        }

        void OnSetPassword()
        {
            // The checks run in order and the first failure shows its message: wrong old password,
            // then unchanged password, then retype mismatch.
            if (ValidateLxiPassword( _oldPassword.Value))
            {
                // If old and new are both "abc", this check fails with the no-change message even
                // when the retype matches.
                if (_oldPassword.Value != _newPassword.Value)
                {
                    if (_newPassword.Value == _retypedPassword.Value)
                    {
                        try
                        {
                            Keysight.Ccl.Api.Lxi.WebSiteData.Instance.CreatePasswordData().SetPassword(_newPassword.Value);
                            ShowMessage(SoftpanelResources.PasswordChanged);
                        }
                        catch (Exception E)
                        {
                            ShowError(E.Message);
                        }
                        // The page returns to its parent whether the write succeeded or threw.
                        SwitchPage(Parent);
                    }
                    else
                        ShowError(Agilent.SA.Utils.WebPasswordUtil.GetCommonMessage(Agilent.SA.MessageCatalog.CommonKeys.NewPasswordMismatch));
                }
                else
                {
                    ShowError(Agilent.SA.Utils.WebPasswordUtil.GetCommonMessage(Agilent.SA.MessageCatalog.CommonKeys.NoPasswordChange));
                    // This branch and the mismatch branch both fall through to the clearing below;
                    // only the wrong-old-password branch returns early and keeps the fields.
                    SwitchPage(Parent);
                }
            }
            else
            {
                ShowError(Agilent.SA.Utils.WebPasswordUtil.GetCommonMessage(Agilent.SA.MessageCatalog.CommonKeys.IncorrectOldPassword));
                return;
            }

            _oldPassword.Value = "";
            _newPassword.Value = "";
            _retypedPassword.Value = "";
        }

        /// <summary>
        /// The result of the LXI LAN utilities decides whether OnSetPassword goes on.
        /// </summary>
        bool ValidateLxiPassword(string password)
        {
            return Keysight.Ccl.Api.Lxi.LxiLanUtilities.VerifyPassword(password);
        }

        private void ShowError(string error)
        {
            XMessageBox xmb = new XMessageBox();
            xmb.Icon = MessageBoxIcon.Error;
            xmb.Buttons = DialogButtons.OK;
            xmb.Message = error;
            // Each box disposes itself when it closes.
            xmb.CloseAction = () => { xmb.Dispose(); };

            DialogService.Show(xmb);
        }

        private void ShowMessage(string msg)
        {
            XMessageBox xmb = new XMessageBox();
            xmb.Icon = MessageBoxIcon.Information;
            xmb.Buttons = DialogButtons.OK;
            xmb.Message = msg;
            // Information boxes close on their own after two seconds, while error boxes wait for
            // OK.
            xmb.SecondsUntilAutoClose = 2;
            xmb.CloseAction = () => { xmb.Dispose(); };
            DialogService.Show(xmb);
        }
    }
}
