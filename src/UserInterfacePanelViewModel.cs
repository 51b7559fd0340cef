/*
 * Builds the user interface settings page as a set of named values bound to system parameters,
 * each registered in Initialize under a string key and read back by the view properties at the end
 * through the Values lookup. Some values carry change handlers that push a setting into another
 * part of the host: the locale sets the current culture, the touch state suspends or resumes touch
 * input, the screen orientation sets the host split preference, the control size rescales the
 * skin, and the annotations flag is copied into the system settings. The culture manager and shell
 * are fetched after Initialize has run, so the handlers that use them read them only when they
 * fire. Restoring the defaults goes through a warning popup before a full UI preset is requested.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Agilent.SA.Application;
using Agilent.SA.Application.ResourceCatalog;
using Agilent.SA.Instrument.Shared;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Serialize;
using Agilent.SA.Types;
using Keysight.SA.Data;
using Keysight.XFramework.Common;
using Keysight.XFramework.Presentation;
using Keysight.XFramework.Presentation.Hosts;
using Keysight.XFramework.Presentation.Infrastructure;
using Xsa.Presentation.Converters;
using Xsa.Presentation.Host.Popup;

namespace Xsa.Presentation.Host
{   
    // the UserInterfacePanelViewModel
    [View(typeof(UserInterfacePanelView))]
    internal class UserInterfacePanelViewModel : DialogPageViewModelEx
    {
        /// <summary>
        /// Creates a new instance of the <see cref="UserInterfacePanelViewModel" /> class.
        /// </summary>
        /// <param name="model">The data object that is the model of the view.</param>
        /// <param name="parent">The parent view model.</param>
        /// <param name="viewLocator">The locator object for this view model.</param>
        /// <param name="serviceContext">The service context.</param>
        public UserInterfacePanelViewModel(IViewDataEx model, IViewModel parent, Locator viewLocator, ServiceContext serviceContext)
            : base(model, parent, viewLocator, serviceContext)
        {
            // Initialize runs only when the instance is exactly this type, so constructing a
            // subclass does not run it from here.
            if (GetType() == typeof(UserInterfacePanelViewModel))
            {
                Initialize();
            }

            // culture list
            SaCultureManager = GetService<SaCultureManager>();

            // Shell
            Shell = GetService<IShell>();
        }
       
        #region Initialize

        private void Initialize()
        {
            base.Initialize();
			
            // init name
            Name.GetFunction = Agilent.SA.Application.ResourceCatalog.SoftpanelResources.Methods.UserInterface; 
     

            base.AddValue(new EnumParamValue(Data, "DisplayMenuPanelPosition")
            {
                LabelFunc = SoftpanelResources.Methods.MenuPanelPosition
            });       

            // Whenever the Locale parameter changes, its string is turned into a CultureInfo and
            // made current; CultureInfo.GetCultureInfo throws CultureNotFoundException for a name
            // .NET does not know.
            base.AddValue(new DependencyValue(Data, "SystemLocaleChange", false, new[] { "Locale" })
            {
                ChangedAction = () =>
                {
                    IStringParameter value = Data.SafeGet<IStringParameter>("Locale");
                    SaCultureManager.SetCurrentCulture(CultureInfo.GetCultureInfo(value.Value));
                }        
            });
       

            base.AddValue(new EnumParamValue(Data, "DisplayMenuTabPosition")
            {
                LabelFunc = SoftpanelResources.Methods.MenuPanelTabs
            });           
            
            base.AddValue(new BooleanParamValue(ViewData.Data, "SystemAnnotations")
            {
                InitLabelType = BoolLabelType.OnOff,
                LabelFunc = SoftpanelResources.Methods.Annotations,
                TrueLabelFunc = SoftpanelResources.Methods.LocalSettings,
                FalseLabelFunc = SoftpanelResources.Methods.AllOff
            });

            // The touch state value is built first and added below because it carries an OnChange
            // handler.
            BooleanParamValue touchscreen = new BooleanParamValue(ViewData.Data, "TouchScreenState")
            {
                InitLabelType = BoolLabelType.OnOff,
                LabelFunc = SoftpanelResources.Methods.Touch,
            
                OnChange = () =>
                {
                    // The handler reads the flag from the system data dictionary rather than from
                    // the view value, so it acts on the stored parameter.
                    ISystemDataService service = InstrumentServiceProvider.GetService<ISystemDataService>();
                    IBooleanParameter touch = service.DataDictionary.SafeGet<IBooleanParameter>("TouchScreenState");
                    IInputManager inputManager = this.GetService<IInputManager>();
                    
                    // Without an input manager the change is stored but touch input is left as it
                    // is.
                    if (inputManager == null)
                    {
                        return;
                    }

                    // The argument is inverted: touch on gives SuspendTouchInput(false) and touch
                    // off gives SuspendTouchInput(true).
                    inputManager.SuspendTouchInput(!touch.Value);
                }
            };

            base.AddValue(touchscreen);


            // The backlight choice is limited to these two states, listed in the order they are
            // offered.
            List<object> backlightStateValues = new List<object>();
            backlightStateValues.Add(BacklightState.Bright);
            backlightStateValues.Add(BacklightState.Dim);
            base.AddValue(new EnumParamValue(ViewData.Data, "Backlight", backlightStateValues)
            {
                LabelFunc = SoftpanelResources.Methods.Backlight
            });
            
            base.AddValue(new BooleanParamValue(ViewData.Data, "DisplayNumericEntryAutoOpen")
            {
                InitLabelType = BoolLabelType.OnOff,
                LabelFunc = SoftpanelResources.Methods.NumericEntryAutoOpen              
            });
                   
            // Quick save is limited to User and Auto; the key contains spaces and must match the
            // QuickSavePrompt property exactly.
            List<object> quickSaveEnumValues = new List<object>(new object[] { QuickSaveType.User, QuickSaveType.Auto });
            base.AddValue(new EnumParamValue(ViewData.Data, "Quick Save Prompt", quickSaveEnumValues)
            {
                LabelFunc = SoftpanelResources.Methods.QuickSaveMode
            });

            base.AddValue(new EnumParamValue(ViewData.Data, "DisplayControlSize")
            {
                LabelFunc = SoftpanelResources.Methods.DisplayControlSize
            });  
      
            // Any change to DisplayControlSize, whether made from this page or elsewhere, leads to
            // UpdateDisplayControlSize.
            base.AddValue(new DependencyValue(Data, "DependDisplayControlSize", false, "DisplayControlSize")
            {
                ChangedAction = () =>
                {
                    UpdateDisplayControlSize();
                }
            });

            EnumParamValue twoScreenOrientationEnum = new EnumParamValue(Data, "TwoScreenOrientation")
            {
                LabelFunc = SoftpanelResources.Methods.TwoSreenOrientation,
                
                OnChange = () =>
                {
                    ISystemDataService service = InstrumentServiceProvider.GetService<ISystemDataService>();
                    // The stored enum is cast back from the service value; only Side sets
                    // PreferHorizontalSplit to true, and every other orientation sets it to false.
                    TwoScreenOrientation twoScreenOrientation = (TwoScreenOrientation)service["TwoScreenOrientation"].Value;
                    InstrumentHostViewModel instrumentHost = GetAncestor<InstrumentHostViewModel>();
                    instrumentHost.PreferHorizontalSplit.ViewValue.Value = twoScreenOrientation == TwoScreenOrientation.Side;
                }            
            };

            base.AddValue(twoScreenOrientationEnum);
         
            ISystemDataService isd = InstrumentServiceProvider.GetService<ISystemDataService>();
            // The theme choice is added only when the system data service is found; after that the
            // Themes parameter is used without a null check.
            if (isd != null)
            {
                IUiThemeParameter themesParameter = isd.DataDictionary.SafeGet<IUiThemeParameter>("Themes");
                List<object> availableValues = themesParameter.GetUiThemesAsObjects();
                base.AddValue(new EnumParamValue(themesParameter, availableValues)
                {
                    LabelFunc = SoftpanelResources.Methods.DisplayTheme
                });
            }

            base.AddValue(new BooleanParamValue(ViewData.Data, "SystemHints")
            {
                InitLabelType = BoolLabelType.OnOff,               
                LabelFunc = SoftpanelResources.Methods.Hints
            });

            base.AddValue(new EnumParamValue(Data, "DisplayScreenTabPosition")
            {
                LabelFunc = SoftpanelResources.Methods.ScreenTabs
            });

            base.AddValue(new BooleanParamValue(Data, "DisplayScreenTabFullScreen")
            {
                InitLabelType = BoolLabelType.HideShow,
                LabelFunc = SoftpanelResources.Methods.HideScreenTabsFullScreen
            });

            // The culture list is read from the culture manager on every get, so it reflects
            // whatever the manager holds at that moment.
            base.AddValue(new TransformedValue<IEnumerable<CultureInfo>>("CultureList")
            {
                GetFunction = () => SaCultureManager.Cultures                 
            });

            // Both reading and writing go through the culture manager, and this is the same path
            // the Locale dependency uses. The label is a fixed string, not a resource.
            base.AddValue(new TransformedValue<CultureInfo>("CurrentCulture")
            {
                GetFunction = () => SaCultureManager.CurrentCulture,

                SetFunction = (value) => SaCultureManager.SetCurrentCulture(value),

                LabelFunc = () => "Language"
            });
                    
            base.AddValue(new LocalActionValue("RestoreUiDefaults")
            {
                LabelFunc = SoftpanelResources.Methods.RestoreUiDefaults,
                Action = RestoreUIDefaults,
                
            });

            // DependencyValue for system annotation
            IBooleanParameter systemAnnotations = Data.SafeGet<IBooleanParameter>("SystemAnnotations");
            // The dependency is given the parameter object itself rather than its name, and its
            // handler copies the flag into the AllAnnotationsOnOff system setting.
            base.AddValue(new DependencyValue(Data, "SystemAnnotationDependency", true, new object[] { systemAnnotations })
            {
                ChangedAction = () =>
                {
                    GetService<ISystemSettingsService>().SetSetting("AllAnnotationsOnOff", systemAnnotations.Value);
                }
            });

            this.Name.Value = SoftpanelResources.UserInterface;
        }        
        #endregion      

        #region Private Method
       
        // Function to get set the display control size.
        private void UpdateDisplayControlSize()
        {
            // Picks a hosting environment and a logical DPI from the selected control size, then
            // rebuilds the skin only if that DPI differs from the current one.
            SkinManager skinManager = ServiceContext.Get<SkinManager>();
            ISystemSettingsService settingsService = ServiceContext.Get<ISystemSettingsService>();
            ISystemDataService isd = InstrumentServiceProvider.GetService<ISystemDataService>();

            DisplayControlSize displayControlSize = (DisplayControlSize)isd["DisplayControlSize"].Value;
            // Standard maps to AppHost; every other size maps to ControlHost.
            HostingEnviroment host = displayControlSize == Keysight.XFramework.Presentation.Hosts.DisplayControlSize.Standard ? HostingEnviroment.AppHost : HostingEnviroment.ControlHost;

            HostScreenMode hostScreenMode = settingsService.GetSetting("ScreenMode", HostScreenMode.Primary);
            // ControlHost scales the physical DPI down by ten percent, so a physical 96 becomes
            // 86.4 for ControlHost and stays 96 for AppHost.
            double logicalDpi = GraphicsInfo.DeterminePhysicalDpi(hostScreenMode, host) * (host == HostingEnviroment.ControlHost ? 0.9 : 1);

            // When the DPI is unchanged nothing is rebuilt and the busy indicator never appears.
            if (skinManager.LogicalDpi != logicalDpi)
            {
                using (XBusyIndicator busyIndicator = new XBusyIndicator())
                {
                    // Inside the busy indicator the order is: set the scaling, merge the base
                    // skins, store the hosting environment, then reapply the Normal skin in the
                    // colour mapped from the current theme, so the theme colour is kept across the
                    // rescale.
                    busyIndicator.Show(View, DialogService, () =>
                    {
                        skinManager.SetSystemScaling(logicalDpi, GraphicsInfo.SystemScaling);
                        skinManager.MergeBaseSkins();
                        settingsService.SetSetting("HostingEnviroment", host);
                        IUiThemeParameter themesParam = isd.DataDictionary.SafeGetValue<IUiThemeParameter>("Themes");
                        SkinColor skinColor = ThemeToSkinColorConverter.ConvertTheme(themesParam.Value);
                        skinManager.SetSkin(SkinSize.Normal, skinColor);
                    });
                }
            }
        }

        private SaCultureManager SaCultureManager { get; set; }

        private IShell Shell { get; set; }

        /// <summary>
        /// The warning text places a line break wherever the format string has its placeholder,
        /// then adds a blank line and the confirmation question.
        /// </summary>
        private void RestoreUIDefaults()
        {
            string warningtext =
                string.Format(
                    MessageResource.MsgRestoreUiWarn,
                    Environment.NewLine)
                + Environment.NewLine
                + MessageResource.MsgAreYouSure;
            // This action presets every UI value to its default through the state manager; it is
            // not run here but handed to the warning popup.
            Action action = new Action(() =>
                {
                    IStateManager stateManager = InstrumentServiceProvider.GetService<IStateManager>();
                    stateManager.Preset(PresetType.RestoreAllUIDefaultValues);
                });

            WarnBeforeActionPopup.WarnDlgThenAction(DialogService, warningtext, action);
        }

        #endregion

        #region View Properties        

        /// <summary>
        /// Each view property casts the entry stored under its key, so the key and the type must
        /// match what Initialize registered under that key.
        /// </summary>
        public EnumParamValue DisplayMenuPanelPosition { get { return (EnumParamValue)Values["DisplayMenuPanelPosition"]; } }

        public DependencyValue DependMenuPanelPosition { get { return (DependencyValue)Values["DependMenuPanelPosition"]; } }

        public EnumParamValue DisplayMenuTabPosition { get { return (EnumParamValue)Values["DisplayMenuTabPosition"]; } }

        public DependencyValue DependMenuTabPosition { get { return (DependencyValue)Values["DependMenuTabPosition"]; } }

        public BooleanParamValue SystemAnnotations { get { return (BooleanParamValue)Values["SystemAnnotations"]; } }

        public BooleanParamValue TouchScreen { get { return (BooleanParamValue)Values["TouchScreenState"]; } }

        public EnumParamValue Backlight { get { return (EnumParamValue)Values["Backlight"]; } }

        public BooleanParamValue DisplayNumericEntryAutoOpen { get { return (BooleanParamValue)Values["DisplayNumericEntryAutoOpen"]; } }

        public DependencyValue DependNumericEntryAutoOpen { get { return (DependencyValue)Values["DependNumericEntryAutoOpen"]; } }

        public EnumParamValue QuickSavePrompt { get { return (EnumParamValue)Values["Quick Save Prompt"]; } }

        public EnumParamValue DisplayControlSize { get { return (EnumParamValue)Values["DisplayControlSize"]; } }

        public DependencyValue DependDisplayControlSize { get { return (DependencyValue)Values["DependDisplayControlSize"]; } }
      
        public BooleanParamValue SystemHints { get { return (BooleanParamValue)Values["SystemHints"]; } }

        public DependencyValue DependSystemHints { get { return (DependencyValue)Values["DependSystemHints"]; } }

        public TransformedValue<IEnumerable<CultureInfo>> CultureList { get { return (TransformedValue<IEnumerable<CultureInfo>>)Values["CultureList"]; } }

        public TransformedValue<CultureInfo> CurrentCulture { get { return (TransformedValue<CultureInfo>)Values["CurrentCulture"]; } }

        public LocalActionValue RestoreUiDefaults { get { return (LocalActionValue)Values["RestoreUiDefaults"]; } }

        public DependencyValue SystemAnnotationDependency { get { return (DependencyValue)Values["SystemAnnotationDependency"]; } }
        #endregion            
    }
}
