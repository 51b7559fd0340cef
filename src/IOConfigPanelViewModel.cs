using System;

using Keysight.XFramework.Presentation;

using Keysight.XFramework.Common;

using Agilent.SA.Application.ResourceCatalog;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Utils;
using Popup = Xsa.Presentation.Host.Popup;
using Keysight.SA.InstConfInterfaces;

namespace Xsa.Presentation.Host
{
    [View(typeof(IOConfigPanelView))]
    class IOConfigPanelViewModel : DialogPageViewModelEx
    {
        IViewModel _gpibConfigPanel;
        IViewModel _scpiLanPanel;
        IViewModel _webPasswordPanel;
        IViewModel _systemIdnPanel;
        IViewModel _lxiConfigPanel;
        IViewModel _usbPanel;
        /// <summary>
        /// True only on modular instruments; views can bind to it to hide entries.
        /// </summary>
        public LocalBoolValue HideInModularInstrument { get; private set; }

        public IOConfigPanelViewModel(IViewDataEx model, IViewModel parent, Locator viewLocator, ServiceContext serviceContext)
            : base(model, parent, viewLocator, serviceContext)
        {
            if (GetType() == typeof(IOConfigPanelViewModel))
            {
                Initialize();
            }
        }

        protected void Initialize()
        {
            base.Initialize();
            AddParameters();
            Name.GetFunction = () => { return SoftpanelResources.IOConfig; };
        }

        private void AddParameters()
        {
            HideInModularInstrument = new LocalBoolValue("HideInModularInstrument");
            HideInModularInstrument.Value = false;
            // Starts false and becomes true only when the product family is Modular.
            if (Agilent.SA.Utils.LicenseUtil.InstrumentProductFamily == ProductFamilyEnum.Modular)
            {
                HideInModularInstrument.Value = true;
            }
            AddValue(HideInModularInstrument);
            
            ActionValue avGpibConfig = new ActionValue("GPIB", null);
            avGpibConfig.LabelFunc = () => { return SoftpanelResources.Methods.GPIB(); };
            avGpibConfig.Action = () =>
            {
                SwitchPage(_gpibConfigPanel);
            };
            AddValue(avGpibConfig);
            // Each action's lambda reads its panel field when invoked, so assigning the panel
            // after the action is added is harmless.
            _gpibConfigPanel = new IOGpibConfigPanelViewModel(ViewData, this, ViewLocator.CreateChild("GPIBConfig",0), ServiceContext);
            AddChild(_gpibConfigPanel,true,false);
            AddValue(ViewData["GpibCombined"]);

            avGpibConfig = new ActionValue("Scpi", null);
            avGpibConfig.LabelFunc = () => { return SoftpanelResources.Methods.SCPI(); };
            avGpibConfig.Action = () =>
            {
                SwitchPage(_scpiLanPanel);
            };
            AddValue(avGpibConfig);
            _scpiLanPanel = new ScpiLanPanelViewModel(ViewData, this, ViewLocator.CreateChild("ScpiLan",0), ServiceContext);
            AddChild(_scpiLanPanel,true,false);

            avGpibConfig = new ActionValue("WebReset", null);
            avGpibConfig.LabelFunc = () => { return SoftpanelResources.Methods.WebPasswordReset(); };
            avGpibConfig.Action = () =>
            {
                SwitchPage(_webPasswordPanel);
            };
            AddValue(avGpibConfig);
            _webPasswordPanel = new WebPasswordResetViewModel(ViewData, this, ViewLocator.CreateChild("WebPassword", 0), ServiceContext);
            AddChild(_webPasswordPanel,true,false);

            // A copy is taken so that clearing its label here leaves the shared value unchanged.
            EnumParamValue idntype = ViewData.SafeGetCopy<EnumParamValue>("SystemIdnType");
            idntype.LabelFunc = null;
            AddValue(idntype);

            avGpibConfig = new ActionValue("SystemIdn", null);
            avGpibConfig.LabelFunc = () => { return SoftpanelResources.Methods.SystemIdnResponseSingle(); };
            avGpibConfig.Action = () =>
            {
                SwitchPage(_systemIdnPanel);
            };
            AddValue(avGpibConfig);
            _systemIdnPanel = new SystemIdnPanelViewModel(ViewData, this, ViewLocator.CreateChild("SystemIdn",0), ServiceContext);
            AddChild(_systemIdnPanel,true,false);

            avGpibConfig = new ActionValue("LxiConfig", null);
            avGpibConfig.LabelFunc = () => { return SoftpanelResources.Methods.LXI(); };
            avGpibConfig.Action = () =>
            {
                SwitchPage(_lxiConfigPanel);
            };
            AddValue(avGpibConfig);
            _lxiConfigPanel = new LxiConfigPanelVM(ViewData, this, ViewLocator.CreateChild("LxiConfig", 0), ServiceContext);
            AddChild(_lxiConfigPanel, true, false);

            avGpibConfig = new ActionValue("Usb", null);
            avGpibConfig.LabelFunc = () => { return SoftpanelResources.USB; };
            avGpibConfig.Action = () =>
            {
                SwitchPage(_usbPanel);
            };
            AddValue(avGpibConfig);
            _usbPanel = new UsbPanelViewModel(ViewData, this, ViewLocator.CreateChild("Usb", 0), ServiceContext);
            AddChild(_usbPanel, true, false);
            
            ActionValue avRestoreIOConfigDefaults = new ActionValue("RestoreIOConfigDefaults", null);
            avRestoreIOConfigDefaults.LabelFunc = () => { return SoftpanelResources.Methods.RestoreIOConfigDefaults(); };
            avRestoreIOConfigDefaults.Action = OnRestoreIOConfigDefaults;
            AddValue(avRestoreIOConfigDefaults);
        }

        /// <summary>
        /// Nothing is reset until the user confirms the warning; the preset then restores and
        /// clears the I/O configuration.
        /// </summary>
        private void OnRestoreIOConfigDefaults()
        {
            // The warning text gets a newline substituted into its format placeholder, then the
            // confirmation question is appended on a new line.
            string msg = string.Format(Agilent.SA.Application.MessageResource.MsgRestoreIoConfigWarn, System.Environment.NewLine) + System.Environment.NewLine + Agilent.SA.Application.MessageResource.MsgAreYouSure;

            System.Action action = delegate()
            {
                InstrumentServiceProvider.GetService<Agilent.SA.InstInterfaces.IStateManager>().Preset(PresetType.ResetAndClearIOConfig);
            };

            Popup.WarnBeforeActionPopup.WarnDlgThenAction(DialogService, msg, action);
        }
    }
}
