/*
 * Builds the restore-defaults dialog page, with seven action buttons. Each button builds a warning
 * message and passes a preset for one category, or for all of them, to the state manager through a
 * confirmation popup. Initialize fetches services from InstrumentServiceProvider, sets a flag for
 * modular instruments, then adds the actions and a fixed hint text per category. The title comes
 * from a function, so it is read whenever the name is evaluated rather than fixed when the page is
 * built.
 */
namespace Xsa.Presentation.Host
{
    using Agilent.SA.Application.ResourceCatalog;
    using Agilent.SA.InstInterfaces;
    using Agilent.SA.Serialize;
    using Agilent.SA.Utils;
    using Keysight.XFramework.Common;
    using Keysight.XFramework.Presentation;
    using Xsa.Presentation.Host.Popup;
    using System;
    using Agilent.SA.Application;

    [View(typeof(RestoreDefaultsPanelView))]
    internal class RestoreDefaultsPanelViewModel : DialogPageViewModelEx<IViewData>
    {
        #region properties
        private IApplicationContainer _appContainer;
        /// <summary>
        /// Fetched once in Initialize; every restore action calls its Preset with a single
        /// PresetType.
        /// </summary>
        private IStateManager _stateManager;

        /// <summary>
        /// True only when the license reports the Modular product family, false for every other
        /// family.
        /// </summary>
        public LocalBoolValue HideInModularInstrument { get; private set; }

        #endregion

        public RestoreDefaultsPanelViewModel(IViewData model, IViewModel parent, Locator viewLocator, ServiceContext serviceContext)
            : base(model, parent, viewLocator, serviceContext)
        {
            // Only the exact type runs Initialize here; a derived type skips this call.
            if (this.GetType() == typeof(RestoreDefaultsPanelViewModel))
            {
                Initialize();
            }
        }


        protected void Initialize()
        {
            base.Initialize();

            this._appContainer = InstrumentServiceProvider.GetService<IApplicationContainer>();
            this._stateManager = InstrumentServiceProvider.GetService<IStateManager>();

            this.HideInModularInstrument = new LocalBoolValue("HideInModularInstrument");
            this.HideInModularInstrument.Value = false;
            if (LicenseUtil.InstrumentProductFamily == Keysight.SA.InstConfInterfaces.ProductFamilyEnum.Modular)
            {
                this.HideInModularInstrument.Value = true;
            }
            AddValue(this.HideInModularInstrument);

            var restoreInputOutput = new ActionValue("InputOutput")
            {
                LabelFunc = SoftpanelResources.Methods.InputOutput,
                Action = this.OnInputOutputRestoreDefaults
            };
            AddValue(restoreInputOutput);

            var restoreIoConfig = new ActionValue("IoConfig")
            {
                LabelFunc = SoftpanelResources.Methods.IOConfig,
                Action = this.OnIOConfigRestoreDefaults
            };
            AddValue(restoreIoConfig);

            var restoreUserInterface = new ActionValue("UserInterface")
            {
                LabelFunc = SoftpanelResources.Methods.UserInterface,
                Action = this.OnUserInterfaceRestoreDefaults
            };
            AddValue(restoreUserInterface);

            var restorePowerOn = new ActionValue("PowerOn")
            {
                LabelFunc = SoftpanelResources.Methods.PowerOn,
                Action = this.OnPowerOnRestoreDefaults
            };
            AddValue(restorePowerOn);

            var restoreAlignment = new ActionValue("Alignments")
            {
                LabelFunc = SoftpanelResources.Methods.Alignments,
                Action = this.OnAlignmentsRestoreDefaults
            };
            AddValue(restoreAlignment);

            var restoreMisc = new ActionValue("Misc")
            {
                LabelFunc = SoftpanelResources.Methods.Misc,
                Action = this.OnMiscRestoreDefaults
            };
            AddValue(restoreMisc);

            var restoreAll = new ActionValue("All")
            {
                LabelFunc = SoftpanelResources.Methods.All,
                Action = this.OnAllRestoreDefaults
            };
            AddValue(restoreAll);

            // Each hint callback runs once in AddHintValue, so hint text is fixed when the page is
            // built, unlike the title function below.
            this.AddHintValue("RestoreInputOutputMessage", SoftpanelResources.Methods.RestoreInputOutputMessage);
            this.AddHintValue("RestoreIoConfigMessage", SoftpanelResources.Methods.RestoreIoConfigMessage);
            this.AddHintValue("RestoreUserInterfaceMessage", SoftpanelResources.Methods.RestoreUserInterfaceMessage);
            this.AddHintValue("RestorePowerOnMessage", SoftpanelResources.Methods.RestorePowerOnMessage);
            this.AddHintValue("RestoreAlignmentMessage", SoftpanelResources.Methods.RestoreAlignmentMessage);
            this.AddHintValue("RestoreMiscMessage", SoftpanelResources.Methods.RestoreMiscMessage);
            this.AddHintValue("RestoreAllMessage", SoftpanelResources.Methods.RestoreAllMessage);

            this.Name.GetFunction = () => { return SoftpanelResources.RestoreDefaults1; };
        }

        /// <summary>
        /// Invokes the callback immediately and stores its result as a local string value under the
        /// given key.
        /// </summary>
        private void AddHintValue(string key, Func<string> callback)
        {
            var value = new LocalStringValue(key);
            value.Value = callback.Invoke();
            AddValue(value);
        }

        private void OnAllRestoreDefaults()
        {
            // Unlike the other actions, this message gets no confirmation line appended; the
            // format's argument is Environment.NewLine.
            string sMsg = string.Format(MessageResource.MsgDefaultAllWarn, Environment.NewLine);
            this.WarnDoActionThenClose(sMsg, () => this._stateManager.Preset(PresetType.All));
        }

        private void OnMiscRestoreDefaults()
        {
            // The format takes Environment.NewLine as its argument, then a line break and the
            // shared confirmation question are appended; the other single-category actions build
            // their messages the same way.
            string sMsg = string.Format(MessageResource.MsgRestoreMiscWarn, Environment.NewLine) +
                            Environment.NewLine + MessageResource.MsgAreYouSure;
            this.WarnDoActionThenClose(sMsg, () => this._stateManager.Preset(PresetType.Misc));
        }

        private void OnAlignmentsRestoreDefaults()
        {
            string sMsg = string.Format(MessageResource.MsgRestoreAlignmentWarn, Environment.NewLine) +
                        Environment.NewLine + MessageResource.MsgAreYouSure;
            this.WarnDoActionThenClose(sMsg, () => this._stateManager.Preset(PresetType.Alignments));
        }

        private void OnPowerOnRestoreDefaults()
        {
            string sMsg = string.Format(MessageResource.MsgRestorePonWarn, Environment.NewLine) +
                            Environment.NewLine + MessageResource.MsgAreYouSure;
            this.WarnDoActionThenClose(sMsg, () => this._stateManager.Preset(PresetType.PowerOn));
        }

        private void OnUserInterfaceRestoreDefaults()
        {
            string sMsg = string.Format(MessageResource.MsgRestoreUiWarn, Environment.NewLine) +
                            Environment.NewLine + MessageResource.MsgAreYouSure;
            this.WarnDoActionThenClose(sMsg, () => this._stateManager.Preset(PresetType.UserInterface));
        }

        private void OnIOConfigRestoreDefaults()
        {
            string sMsg = string.Format(MessageResource.MsgRestoreIoConfigWarn, Environment.NewLine) +
                            Environment.NewLine + MessageResource.MsgAreYouSure;
            this.WarnDoActionThenClose(sMsg, () => this._stateManager.Preset(PresetType.IOconfiguration));
        }

        private void OnInputOutputRestoreDefaults()
        {
            string sMsg = string.Format(MessageResource.MsgRestoreInputOutputWarn, Environment.NewLine) +
                            Environment.NewLine + MessageResource.MsgAreYouSure;
            this.WarnDoActionThenClose(sMsg, () => this._stateManager.Preset(PresetType.InputOuptut));
        }

        /// <summary>
        /// The preset runs only inside the callback given to WarnDlgThenAction, so it happens when
        /// the popup invokes that callback, not when this method is called.
        /// </summary>
        private void WarnDoActionThenClose(string warningMsg, Action action)
        {
            WarnBeforeActionPopup.WarnDlgThenAction(DialogService, warningMsg, () =>
                {
                    action();
                }
            );
        }
    }
}
