/*
 * Replaces the results view with a centred, buttonless modal notice while the view is active.
 * Activation builds the notice text from the current application's name and the parent's tab name,
 * then shows it. Deactivation or disposal closes it if it is still open. The notice is kept in
 * _extMessage so both of those exits reach the same instance.
 */
namespace Xsa.Presentation.Host
{
    using Agilent.SA.Application;
    using Agilent.SA.Application.ResourceCatalog;
    using Keysight.XFramework.Common;
    using Keysight.XFramework.Presentation;

    /// <summary>
    /// The model for the floating panel that shows the selected results of the current measurement.
    /// </summary>
    public class NoGuiResultsViewModel : ResultSetViewModelEx
    {
        private XMessageBox _extMessage;

        public NoGuiResultsViewModel(string name, IViewDataEx viewData, IViewModel parent, Locator locator, ServiceContext serviceContext)
            : base(viewData, parent, locator, serviceContext)
        {
            // Initialize runs before ResultSetName is assigned, and only when the object is
            // exactly this class.
            if (this.GetType() == typeof(NoGuiResultsViewModel))
            {
                this.Initialize();
            }

            this.ResultSetName = name;
        }

        protected override void Activated(object view)
        {
            base.Activated(view);
            IApplication app = Measurement.ParentApplication;
            // Example: with resource text R, application A and tab T, the notice reads "R: A - T".
            string message = SoftpanelResources.ViewResultRemoteMeasExecution + ": " + app.Name + " - " + Parent.Description.TabName;

            _extMessage = new XMessageBox()
            {
                Message = message,
                Buttons = DialogButtons.None,
                Placement = Placement.Center,
                IsModal = true
            };

            DialogService.ShowDialog(_extMessage, null, null, true, Placement.Center, null);
        }

        protected override void Deactivated(object view)
        {
            if ((_extMessage != null) && _extMessage.IsOpen)
            {
                _extMessage.Close();
            }
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                if ((_extMessage != null) && _extMessage.IsOpen)
                {
                    _extMessage.Close();
                }
            }

            base.Dispose(isDisposing);
        }
    }
}
