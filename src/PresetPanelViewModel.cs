/*
 * Preset popup model. The constructor registers one action value per preset command under a string
 * key, and the typed properties read each one back by that same key for the view. Every handler
 * first closes the popup. It then calls the state manager directly, or hands a warning message and
 * a deferred preset to WarnBeforeActionPopup. For a mode preset with disk access allowed, it
 * records an undoable PresetUndoRedoItem instead. The application container and state manager are
 * fetched once in the constructor and shared by all handlers.
 */
namespace Xsa.Presentation.Host
{
    using Agilent.SA.Application;
    using Agilent.SA.Application.ResourceCatalog;
    using Agilent.SA.InstInterfaces;
    using Agilent.SA.Serialize;
    using Agilent.SA.Utils;
    using Keysight.XFramework.Common;
    using Keysight.XFramework.Presentation;
    using Xsa.Presentation.Host.Popup;
    using Keysight.SA.Data;

    /// <summary>
    /// The model for the Preset panel - contains all the Preset commands
    /// </summary>
    [ViewAttribute(typeof(PresetPanelView))]
    public class PresetPanelViewModel : ViewModelBase
    {
        private IApplicationContainer _appContainer;
        private IStateManager _stateManager;

        public PresetPanelViewModel(ServiceContext serviceContext)
            : base(serviceContext)
        {
            // Initialize only runs here for the exact class, and it runs before the services below
            // are fetched.
            if (this.GetType() == typeof(PresetPanelViewModel))
            {
                this.Initialize();
            }

            _appContainer = InstrumentServiceProvider.GetService<IApplicationContainer>();
            _stateManager = InstrumentServiceProvider.GetService<IStateManager>();
            // Mode preset
            ActionValue preset = new ActionValue("ModePreset");
            preset.Action = this.OnModePreset;
            preset.LabelFunc = () => SoftpanelResources.Methods.ModePreset();
            this.AddValue(preset);

            // Restore Mode defaults
            preset = new ActionValue("RestoreModeDefault");
            preset.Action = this.OnModeDefaults;
            preset.LabelFunc = () => SoftpanelResources.Methods.RestoreModeDefault2lines();
            this.AddValue(preset);

            // I/O preset
            preset = new ActionValue("InputOutputPreset");
            preset.Action = this.OnInputOutput;
            preset.LabelFunc = () => SoftpanelResources.Methods.InputOutputPreset();
            this.AddValue(preset);

            // User preset
            preset = new ActionValue("UserPreset");
            preset.Action = this.OnUserPreset;
            preset.LabelFunc = () => SoftpanelResources.Methods.UserPreset();
            this.AddValue(preset);

            // Full mode preset
            preset = new ActionValue("FullModePreset");
            preset.Action = this.OnFullModePreset;
            preset.LabelFunc = () => SoftpanelResources.Methods.FullModePreset();
            this.AddValue(preset);

             // Save preset
            preset = new ActionValue("SaveUserPreset");
            preset.Action = this.OnSaveUserPreset;
            preset.LabelFunc = () => SoftpanelResources.Methods.SaveUserPreset1();
            this.AddValue(preset);

            // Preset All Modes
            preset = new ActionValue("UserPresetAllModes");
            preset.Action = this.OnUserPresetAllModes;
            preset.LabelFunc = () => SoftpanelResources.Methods.UserPresetAllModes();
            this.AddValue(preset);

            // Restore All Mode Defaults
            preset = new ActionValue("RestoreDefaultsAllModes");
            preset.Action = this.OnRestoreDefaultsAllModes;
            preset.LabelFunc = () => SoftpanelResources.Methods.RestoreDefaultsAllModes();
            this.AddValue(preset);

            preset = new ActionValue("RestoreScreenDefault");
            preset.Action = this.OnRestoreScreenDefaults;
            preset.LabelFunc = () => SoftpanelResources.Methods.RestoreScreenDefaults();
            this.AddValue(preset);
        }

        /// <summary>
        /// Full preset goes through the warning popup, and no undo item is created here.
        /// </summary>
        private void OnFullModePreset()
        {
            this.Close();
            // Example: if the warning resource is "A{0}B", the message becomes A, a newline, B,
            // another newline, then the are-you-sure text; Environment.NewLine fills the
            // placeholder so the line breaks match the platform.
            string message = string.Format(MessageResource.MsgFullModePresetWarn, System.Environment.NewLine) + System.Environment.NewLine + MessageResource.MsgAreYouSure;

            // The lambda captures the field, so the preset is deferred until whoever receives the
            // action calls it.
            System.Action action = ( ) => _stateManager.Preset( PresetType.FullPreset );
            WarnBeforeActionPopup.WarnDlgThenAction( this.DialogService, message, action );
        }

        /// <summary>
        /// Exposes the license disk-access flag for the view; the same flag decides in OnModePreset
        /// whether an undo entry is made.
        /// </summary>
        public bool ShouldShowControls
        {
            get
            {
                return LicenseUtil.IsDiskAccessAllowed;
            }
        }

        private void OnModePreset()
        {
            this.Close();
            // Without disk access the preset runs directly with no undo entry; PresetUndoRedoItem
            // likewise only snapshots state to a file when disk access is allowed.
            if (!LicenseUtil.IsDiskAccessAllowed)
            {
                _stateManager.Preset(Agilent.SA.InstInterfaces.PresetType.ModePreset);
            }
            else
            {
                IUndoRedoManager undoRedoManager = InstrumentServiceProvider.GetService<IUndoRedoManager>();
                System.Action action = () => _stateManager.Preset(Agilent.SA.InstInterfaces.PresetType.ModePreset);
                // The current application must be an IApplication. The item's constructor saves
                // the state as it is built, and that happens before TransactChange is called, so
                // the snapshot precedes the preset.
                IApplication app = _appContainer.CurrentApplication as IApplication;
                IMeasurement meas = app.CurrentMeasurement;
                // The same action goes both to the item, which reruns it on Redo, and to
                // TransactChange.
                undoRedoManager.TransactChange(new PresetUndoRedoItem(app, meas, () => SoftpanelResources.Methods.ModePreset(), action), action);
            }
        }

        /// <summary>
        /// Screen defaults need confirmation; the warning is built the same way as in
        /// OnFullModePreset.
        /// </summary>
        private void OnRestoreScreenDefaults()
        {
            this.Close();
            System.Action actionOnContinue = () => _stateManager.Preset(PresetType.RestoreScreenDefaults);
            string warning = string.Format(MessageResource.MsgScreenWarn, System.Environment.NewLine) + System.Environment.NewLine + MessageResource.MsgAreYouSure;
            WarnBeforeActionPopup.WarnDlgThenAction(this.DialogService, warning, actionOnContinue);
        }

        /// <summary>
        /// Declared without override, so it hides the base method; it only forwards to it.
        /// </summary>
        protected void Initialize()
        {
            base.Initialize();
        }

        public void OnModeDefaults()
        {
            this.Close();
            string message = string.Format(MessageResource.MsgRestoreModeWarn, System.Environment.NewLine) + System.Environment.NewLine + MessageResource.MsgAreYouSure;

            System.Action action = ( ) => _stateManager.Preset( PresetType.RestoreModeDefault );
            WarnBeforeActionPopup.WarnDlgThenAction( this.DialogService, message, action );
        }

        public void OnInputOutput()
        {
            this.Close();
            string message = string.Format(MessageResource.MsgRestoreInputOutputWarn, System.Environment.NewLine) + System.Environment.NewLine + MessageResource.MsgAreYouSure;

            System.Action action = ( ) => _stateManager.Preset( PresetType.InputOutputPreset );
            WarnBeforeActionPopup.WarnDlgThenAction( this.DialogService, message, action );
        }

        /// <summary>
        /// User preset, saving the user preset, and user preset across all modes all run at once,
        /// with no confirmation and no undo item.
        /// </summary>
        public void OnUserPreset()
        {
            this.Close();
            _stateManager.Preset(Agilent.SA.InstInterfaces.PresetType.UserPreset);
        }

        public void OnSaveUserPreset()
        {
            this.Close();
            _stateManager.SaveUserPresetState();
        }

        public void OnRestoreDefaultsAllModes()
        {
            this.Close();
            string message = string.Format(MessageResource.MsgRestoreAllModeDefaultWarn, System.Environment.NewLine) + System.Environment.NewLine + MessageResource.MsgAreYouSure;

            System.Action action = ( ) => _stateManager.Preset( PresetType.RestoreAllModeDefaults );
            WarnBeforeActionPopup.WarnDlgThenAction( this.DialogService, message, action );
        }

        public void OnUserPresetAllModes()
        {
            this.Close();
            _stateManager.Preset(Agilent.SA.InstInterfaces.PresetType.UserPresetAllModes);
        }

        /// <summary>
        /// Shared by every handler so the popup is gone before any warning dialog or preset work
        /// begins.
        /// </summary>
        private void Close()
        {
            this.DialogService.ClosePopup(this.View);
        }

        /// <summary>
        /// Each accessor reads Values by the key registered in the constructor and casts with as,
        /// giving null if the stored value is not an ActionValue.
        /// </summary>
        public ActionValue ModePreset
        {
            get { return this.Values["ModePreset"] as ActionValue; }
        }

        public ActionValue RestoreModeDefault
        {
            get { return this.Values["RestoreModeDefault"] as ActionValue; }
        }

        public ActionValue InputOutputPreset
        {
            get { return this.Values["InputOutputPreset"] as ActionValue; }
        }

        public ActionValue UserPreset
        {
            get { return this.Values["UserPreset"] as ActionValue; }
        }

        public ActionValue SaveUserPreset
        {
            get { return this.Values["SaveUserPreset"] as ActionValue; }
        }

        public ActionValue UserPresetAllModes
        {
            get { return this.Values["UserPresetAllModes"] as ActionValue; }
        }

        public ActionValue RestoreDefaultsAllModes
        {
            get { return this.Values["RestoreDefaultsAllModes"] as ActionValue; }
        }

        public ActionValue RestoreScreenDefault
        {
            get { return this.Values["RestoreScreenDefault"] as ActionValue; }
        }
    }
}
