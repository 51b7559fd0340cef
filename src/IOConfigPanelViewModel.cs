/*
 * I/O configuration dialog page that works as a menu of sub-pages: GPIB, SCPI over LAN, web
 * password reset, system identification, LXI and USB. For each one, AddParameters registers an
 * action value that calls SwitchPage, then creates the child view model and adds it as a child.
 * Each action reads its field only when invoked, so the child exists by the time the action runs.
 * The page also shows some shared view-data values, a flag for modular instruments and a
 * restore-defaults action that warns before presetting.
 */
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
        /// Set once from the product family when the page is initialized: true on the modular
        /// family, false otherwise.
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
            if (Agilent.SA.Utils.LicenseUtil.InstrumentProductFamily == ProductFamilyEnum.Modular)
            {
                HideInModularInstrument.Value = true;
            }
            AddValue(HideInModularInstrument);
            
            // The avPage variable is reused for every page action. Each lambda captures its own
            // panel field rather than avPage, so reassigning avPage does not change earlier
            // actions.
            ActionValue avPage = new ActionValue("GPIB", null);
            avPage.LabelFunc = () => { return SoftpanelResources.Methods.GPIB(); };
            avPage.Action = () =>
            {
                SwitchPage(_gpibConfigPanel);
            };
            AddValue(avPage);
            // Each child gets a child locator named for its page and shares this page's view data
            // and service context.
            _gpibConfigPanel = new IOGpibConfigPanelViewModel(ViewData, this, ViewLocator.CreateChild("GPIBConfig",0), ServiceContext);
            AddChild(_gpibConfigPanel,true,false);
            // The combined GPIB value is taken from the shared view data by key and added as it
            // is.
            AddValue(ViewData["GpibCombined"]);

            avPage = new ActionValue("Scpi", null);
            avPage.LabelFunc = () => { return SoftpanelResources.Methods.SCPI(); };
            avPage.Action = () =>
            {
                SwitchPage(_scpiLanPanel);
            };
            AddValue(avPage);
            _scpiLanPanel = new ScpiLanPanelViewModel(ViewData, this, ViewLocator.CreateChild("ScpiLan",0), ServiceContext);
            AddChild(_scpiLanPanel,true,false);

            avPage = new ActionValue("WebReset", null);
            avPage.LabelFunc = () => { return SoftpanelResources.Methods.WebPasswordReset(); };
            avPage.Action = () =>
            {
                SwitchPage(_webPasswordPanel);
            };
            AddValue(avPage);
            _webPasswordPanel = new WebPasswordResetViewModel(ViewData, this, ViewLocator.CreateChild("WebPassword", 0), ServiceContext);
            AddChild(_webPasswordPanel,true,false);

            // SystemIdnType is fetched with SafeGetCopy, and LabelFunc is then cleared on the
            // value this page adds.
            EnumParamValue idntype = ViewData.SafeGetCopy<EnumParamValue>("SystemIdnType");
            idntype.LabelFunc = null;
            AddValue(idntype);

            avPage = new ActionValue("SystemIdn", null);
            avPage.LabelFunc = () => { return SoftpanelResources.Methods.SystemIdnResponseSingle(); };
            avPage.Action = () =>
            {
                SwitchPage(_systemIdnPanel);
            };
            AddValue(avPage);
            _systemIdnPanel = new SystemIdnPanelViewModel(ViewData, this, ViewLocator.CreateChild("SystemIdn",0), ServiceContext);
            AddChild(_systemIdnPanel,true,false);

            avPage = new ActionValue("LxiConfig", null);
            avPage.LabelFunc = () => { return SoftpanelResources.Methods.LXI(); };
            avPage.Action = () =>
            {
                SwitchPage(_lxiConfigPanel);
            };
            AddValue(avPage);
            _lxiConfigPanel = new LxiConfigPanelVM(ViewData, this, ViewLocator.CreateChild("LxiConfig", 0), ServiceContext);
            AddChild(_lxiConfigPanel, true, false);

            avPage = new ActionValue("Usb", null);
            avPage.LabelFunc = () => { return SoftpanelResources.USB; };
            avPage.Action = () =>
            {
                SwitchPage(_usbPanel);
            };
            AddValue(avPage);
            _usbPanel = new UsbPanelViewModel(ViewData, this, ViewLocator.CreateChild("Usb", 0), ServiceContext);
            AddChild(_usbPanel, true, false);
            
            // Restore defaults goes through OnRestoreIOConfigDefaults, which puts up a warning
            // popup first.
            ActionValue avRestoreIOConfigDefaults = new ActionValue("RestoreIOConfigDefaults", null);
            avRestoreIOConfigDefaults.LabelFunc = () => { return SoftpanelResources.Methods.RestoreIOConfigDefaults(); };
            avRestoreIOConfigDefaults.Action = OnRestoreIOConfigDefaults;
            AddValue(avRestoreIOConfigDefaults);
        }

        private void OnRestoreIOConfigDefaults()
        {
            // The prompt is the warning resource with Environment.NewLine as its format argument,
            // followed by a newline and the are-you-sure text.
            string msg = string.Format(Agilent.SA.Application.MessageResource.MsgRestoreIoConfigWarn, System.Environment.NewLine) + System.Environment.NewLine + Agilent.SA.Application.MessageResource.MsgAreYouSure;

            // The preset is wrapped in a delegate and handed to the warning popup rather than run
            // here; it resets state and clears I/O configuration through the state manager
            // service.
            System.Action action = delegate()
            {
                InstrumentServiceProvider.GetService<Agilent.SA.InstInterfaces.IStateManager>().Preset(PresetType.ResetAndClearIOConfig);
            };

            Popup.WarnBeforeActionPopup.WarnDlgThenAction(DialogService, msg, action);
        }
    }
}
