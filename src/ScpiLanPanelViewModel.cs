/*
 * Builds the SCPI LAN settings dialog page. It adds four values already in the view data by key,
 * plus two on/off switches for verbose errors and device clear on disconnect, and takes its title
 * from a resource function.
 */
namespace Xsa.Presentation.Host
{
    using Agilent.SA.Application.ResourceCatalog;
    using Agilent.SA.Utils;
    using Keysight.SA.Data;
    using Keysight.XFramework.Common;
    using Keysight.XFramework.Presentation;

    [View(typeof(ScpiLanPanelView))]
    internal class ScpiLanPanelViewModel : DialogPageViewModelEx
    {
        public ScpiLanPanelViewModel(IViewDataEx model, IViewModel parent, Locator viewLocator, ServiceContext serviceContext)
            : base(model, parent, viewLocator, serviceContext)
        {
            // Only the exact type runs Initialize here; a derived type skips this call.
            if (this.GetType() == typeof(ScpiLanPanelViewModel))
            {
                Initialize();
            }
        }

        protected void Initialize()
        {
            base.Initialize();

            // The indexer returns values already present in the view data, which are added as they
            // are.
            AddValue(ViewData["ScpiTelnet"]);
            AddValue(ViewData["ScpiSocket"]);
            AddValue(ViewData["SiclServer"]);
            AddValue(ViewData["HiSLIPServer"]);

            // OnOff labels are passed to the constructor while InitLabelType is set to Enabled;
            // the caption comes from the resource label function.
            var verboseScpi = new BooleanParamValue(this.ViewData.Data, "Error Verbosity", null, BoolLabelType.OnOff)
            {
                InitLabelType = BoolLabelType.Enabled,
                LabelFunc = SoftpanelResources.Methods.VerboseScpi
            };
            AddValue(verboseScpi);

            var paramDeviceClear = new BooleanParamValue(this.Data, "AutoDeviceClearOnDisconnect", null, BoolLabelType.OnOff)
            {
                InitLabelType = BoolLabelType.Enabled,
                LabelFunc = SoftpanelResources.Methods.DeviceClearOnDisconnect
            };
            AddValue(paramDeviceClear);

            this.Name.GetFunction = () => { return SoftpanelResources.ScpiLanTitle; };
        }
    }
}
