/*
 * Builds the Auto Align page: the "Auto Align Type" parameter with a filtered list of its members,
 * an "Auto Align Mode" choice limited to all-but-RF and all, an "Alert Mode" choice that warns on
 * some selections, a restore-defaults action, and three fixed message strings. Every value is
 * added in Initialize, which runs from the constructor only for this exact type. Restoring
 * defaults shows a warning dialog whose action presets the align state through the state manager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Agilent.SA.Application;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Serialize;
using Agilent.SA.Types;
using Agilent.SA.Utils;
using Keysight.SA.Data;
using Keysight.XFramework.Common;
using Keysight.XFramework.Presentation;
using ErrorCode = Agilent.SA.Utils.ErrorCode;
using Agilent.SA.Application.ResourceCatalog;
using Xsa.Presentation.Host.Popup;

namespace Xsa.Presentation.Host
{
    [View(typeof(AutoAlignPanelView))]
    internal class AutoAlignPanelViewModel : DialogPageViewModelEx
    {
        #region private members
        private IApplicationContainer _appContainer;
        private IStateManager _stateManager;
        #endregion

        #region construction
        public AutoAlignPanelViewModel(IViewDataEx sysData,
            IViewModel parent, Locator viewLocator, ServiceContext serviceContext)
            : base(sysData, parent, viewLocator, serviceContext)
        {
            if (GetType() == typeof(AutoAlignPanelViewModel))
            {
                Initialize();
            }
        }

        protected void Initialize()
        {
            base.Initialize();
            _appContainer = InstrumentServiceProvider.GetService<IApplicationContainer>();
            _stateManager = InstrumentServiceProvider.GetService<IStateManager>();
            Name.GetFunction = () => Agilent.SA.Application.ResourceCatalog.SoftpanelResources.AutoAlign;
            
            // The as-cast result is captured by the list lambda below, which reads its Values each
            // time the list is evaluated.
            var autoAlignType = ViewData["Auto Align Type"] as EnumParamValue;

            AddValue(ViewData["Auto Align Type"]); // label by its name
            // Lists every member of Auto Align Type except AligningExtMixer, so that value is
            // never offered in this list even though the parameter itself still has it.
            AddValue(new TransformedValue<IEnumerable<EnumMemberInfo>>("AutoAlignTypeList")
            {
                GetFunction = () => autoAlignType.Values.Where((v) => ((AutoAlignType)v.Value) != AutoAlignType.AligningExtMixer)
            });
            // Auto Align Mode
            var autoAlignModePV = new EnumParamValue(Data, "Auto Align Mode",
                new List<object> { AutoAlignMode.AllButRF, AutoAlignMode.All });
            // Auto Align Mode is built over Data with only AllButRF and All, in that order, and
            // its label is the all-but-RF text.
            autoAlignModePV.LabelFunc = Agilent.SA.Application.ResourceCatalog.SoftpanelResources.Methods.AllButRF;
            AddValue(autoAlignModePV);

            var autoAlignAlertPV = new EnumParamValue(Data, "Alert Mode")
            {
                LabelFunc = Agilent.SA.Application.ResourceCatalog.SoftpanelResources.Methods.Alert,
                OnChange = () =>
                {
                    // Any Alert Mode whose string form does not contain "Time" raises a warning
                    // box after the change; values containing "Time" change without a message.
                    if (!Data["Alert Mode"].ToString().Contains("Time"))
                    {
                        var msgBox = new XMessageBox();
                        msgBox.Message = string.Format(MessageResource.MsgAlignAlertWarn, Environment.NewLine);
                        DialogService.Show(msgBox);
                    }
                }
            };
            AddValue(autoAlignAlertPV);

            AddValue(new ActionValue("RestoreAlignDefaults")
            {
                LabelFunc = Agilent.SA.Application.ResourceCatalog.SoftpanelResources.Methods.RestoreAlignDefaults,
                Action = () =>
                {
                    string msg = String.Format(MessageResource.MsgRestoreAlignmentWarn, Environment.NewLine)
                                  + Environment.NewLine + MessageResource.MsgAreYouSure;
                    // Unlike the Alignments page, which passes its own RestoreAlignmentDefaults,
                    // this page gives the warning popup an action that runs an Align preset on the
                    // state manager.
                    Action actionFunc = () =>
                    {
                        _stateManager.Preset(PresetType.Align);
                    };
                    WarnBeforeActionPopup.WarnDlgThenAction(DialogService, msg, actionFunc);
                }
            });

            // Fixed explanatory texts keyed for the view; unlike the Align Now page, none of them
            // depends on the external mixer license.
            AddValue(new Keysight.XFramework.Presentation.LocalStringValue("AutoAlignMessage")
            {
                Value = Agilent.SA.Application.ResourceCatalog.SoftpanelResources.AutoAlignMessage
            });

            AddValue(new Keysight.XFramework.Presentation.LocalStringValue("AutoAlignAllButRfMessage")
            {
                Value = Agilent.SA.Application.ResourceCatalog.SoftpanelResources.AutoAlignAllButRfMessage
            });

            AddValue(new Keysight.XFramework.Presentation.LocalStringValue("AutoAlignAlertsMessage")
            {
                Value = Agilent.SA.Application.ResourceCatalog.SoftpanelResources.AutoAlignAlertsMessage    
            });

        }
        #endregion
    }
}
