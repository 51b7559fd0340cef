/*
 * Settings page of the status dialog: it titles itself "Settings" and leaves initialization,
 * opening and closing to its base class.
 */
namespace Xsa.Presentation.Host
{
    using Keysight.XFramework.Common;
    using Keysight.XFramework.Presentation;
    using Keysight.XFramework.Presentation.Hosts;

    public class StatusSettingsPageViewModel : StatusSettingsPageBaseViewModel
    {
        #region Constructors
        public StatusSettingsPageViewModel(IViewData model, IViewModel parent, Locator viewLocator, ServiceContext serviceContext)
            : base(model, parent, viewLocator, serviceContext)
        {
            // Setup runs only when the instance is exactly this class, so a subclass instance
            // skips it here.
            if (this.GetType() == typeof(StatusSettingsPageViewModel))
            {
                this.Initialize();
            }
            this.Name.Value = "Settings";            
        }
        #endregion

        #region Methods
        private void Initialize()
        {
            base.Initialize();
        }

        public override void Opening()
        {
            base.Opening();
        }

        public override void Closing(DialogButtons result)
        {
            base.Closing(result);
        }
        #endregion
    }
}
