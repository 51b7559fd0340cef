/*
 * Builds the top-level Alignments page, which owns five child pages (auto align, align now,
 * statistics, timebase DAC, advanced) and offers actions that switch to them through SwitchPage.
 * All children are created in Initialize with this page's ViewData and ServiceContext, and their
 * references are kept in fields so the switch actions can reach them later. The page also exposes
 * the "Timebase DAC" and "Auto Align Type" parameters with their label functions cleared, a flag
 * set for N8400 instruments, and a restore-defaults action guarded by a warning. A backup/restore
 * action launches an external wizard process and, while it runs, is rewired to show a waiting
 * message until the process exits.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using Agilent.SA.Application;
using Agilent.SA.Serialize;
using Agilent.SA.Types;
using Agilent.SA.Utils;
using Agilent.SA.Application.ResourceCatalog;
using Xsa.Presentation.Host.Popup;
using Keysight.SA.Data;
using Agilent.SA.InstInterfaces;
using Keysight.SA.InstConfInterfaces;
using Keysight.XFramework.Common;
using Keysight.XFramework.Presentation;
using ActionValue = Keysight.XFramework.Presentation.ActionValue;
using DialogService = Keysight.XFramework.Presentation.DialogService;

namespace Xsa.Presentation.Host
{
    [View(typeof(AlignmentsPanelView))]
    internal partial class AlignmentsPanelViewModel : DialogPageViewModelEx
    {
        #region private members

        private IApplicationContainer _appContainer;
        private IStateManager _stateManager;
        /// <summary>
        /// Held in a field because its Action is swapped between launching the wizard and showing a
        /// wait message while the wizard runs.
        /// </summary>
        private ActionValue _backupAction;
        private AutoAlignPanelViewModel AutoAlignPanel;
        private AlignNowPanelViewModel AlignNowPanel;
        private ShowAlignStatsPanelViewModel AlignStatsPanel;
        private TimebaseDacPanelViewModel TimebaseDacPanel;
        private AdvancedPanelViewModel AdvancedPanel;

        #endregion

        /// <summary>
        /// False by default and set to true only when the instrument's product family is N8400; it
        /// is registered as a value of this page.
        /// </summary>
        public LocalBoolValue HideInModularInstrument { get; private set; }
        public AlignmentsPanelViewModel(IViewDataEx sysData,
            IViewModel parent, Locator viewLocator, ServiceContext serviceContext)
            : base(sysData, parent, viewLocator, serviceContext)
        {
            // Same exact-type check as the child pages: Initialize runs from this constructor only
            // when no subclass is being built.
            if (GetType() == typeof(AlignmentsPanelViewModel))
            {
                Initialize();
            }
        }


        protected void Initialize()
        {
            base.Initialize();
            _appContainer = InstrumentServiceProvider.GetService<IApplicationContainer>();
            _stateManager = InstrumentServiceProvider.GetService<IStateManager>();
            //alignment is not supported in VXT
            HideInModularInstrument = new LocalBoolValue("HideInModularInstrument");
            HideInModularInstrument.Value = false; 
            if (LicenseUtil.InstrumentProductFamily == ProductFamilyEnum.N8400)
                HideInModularInstrument.Value = true;

            AddValue(HideInModularInstrument);

            Name.GetFunction = () => Agilent.SA.Application.ResourceCatalog.SoftpanelResources.Alignments;

            //add child views
            AddChild(AutoAlignPanel = new AutoAlignPanelViewModel(ViewData, this,
                ViewLocator.CreateChild("AutoAlign"), ServiceContext));

            // Each child page shares this page's ViewData and ServiceContext and gets its own
            // named child locator; the assignments keep the references used by the switch actions
            // below.
            AddChild(AlignNowPanel = new AlignNowPanelViewModel(ViewData, this,
                ViewLocator.CreateChild("AlignNow"), ServiceContext));

            AddChild(AlignStatsPanel = new ShowAlignStatsPanelViewModel(ViewData, this,
                ViewLocator.CreateChild("AlignStats"), ServiceContext));

            AddChild(TimebaseDacPanel = new TimebaseDacPanelViewModel(ViewData, this,
                ViewLocator.CreateChild("TimebaseDAC"), ServiceContext));

            AddChild(AdvancedPanel = new AdvancedPanelViewModel(ViewData, this,
                ViewLocator.CreateChild("Advanced"), ServiceContext));

            // The auto align action switches pages through a lambda; the other navigation actions
            // use the named handlers further down, which do the same for their own pages.
            AddValue(new ActionValue("AutoAlignAction")
            {
                LabelFunc = Agilent.SA.Application.ResourceCatalog.SoftpanelResources.Methods.AutoAlign,
                Action = () => SwitchPage(AutoAlignPanel)
            });

            AddValue(new ActionValue("AlignNowAction")
            {
                LabelFunc = Agilent.SA.Application.ResourceCatalog.SoftpanelResources.Methods.AlignNow,
                Action = OnAlignNow
            });

            AddValue(new ActionValue("AlignStatsAction")
            {
                LabelFunc = Agilent.SA.Application.ResourceCatalog.SoftpanelResources.Methods.ShowAlignmentStatistics1,
                Action = OnShowAlignmentStatistics
            });

            AddValue(new ActionValue("TimebaseDacAction")
            {
                LabelFunc = Agilent.SA.Application.ResourceCatalog.SoftpanelResources.Methods.TimebaseDAC,
                Action = OnTimebaseDAC
            });

            // Both parameters come from SafeGetCopy and have their LabelFunc cleared before they
            // are added, so these values carry no label function on this page.
            var timebaseDac = ViewData.SafeGetCopy<EnumParamValue>("Timebase DAC");
            var autoAlignType = ViewData.SafeGetCopy<EnumParamValue>("Auto Align Type");

            timebaseDac.LabelFunc = null;
            autoAlignType.LabelFunc = null;

            AddValue(timebaseDac);
            AddValue(autoAlignType);

            AddValue(new ActionValue("AdvancedAction")
            {
                LabelFunc = Agilent.SA.Application.ResourceCatalog.SoftpanelResources.Methods.Advanced,
                Action = OnAdvanced
            });

            _backupAction = new ActionValue("BackupRestoreAlignData")
            {
                LabelFunc = Agilent.SA.Application.ResourceCatalog.SoftpanelResources.Methods.BackupOrRestoreAlignData1,
                Action = OnBackupRestoreAlignData
            };
            AddValue(_backupAction);

            AddValue(new ActionValue("RestoreAlignDefaults")
            {
                LabelFunc = Agilent.SA.Application.ResourceCatalog.SoftpanelResources.Methods.RestoreAlignDefaults1,
                Action = () => {
                    // The warning text is MsgRestoreAlignmentWarn formatted with a newline
                    // argument, followed by a newline and MsgAreYouSure; it is handed with
                    // RestoreAlignmentDefaults to WarnDlgThenAction, the same pattern
                    // AutoAlignPanelViewModel uses with an align preset.
                    string msg = String.Format(MessageResource.MsgRestoreAlignmentWarn, Environment.NewLine)
                                  + Environment.NewLine + MessageResource.MsgAreYouSure;
                    WarnBeforeActionPopup.WarnDlgThenAction(DialogService, msg, RestoreAlignmentDefaults);
                }
            });
        }

        #region Actions

        #region [Backup/Restore Alignment Data]
        /// <summary>
        /// Starts BackupRestoreAlignDataWizard.exe from the application's base directory, using
        /// that directory as the working directory and without the shell. EnableRaisingEvents must
        /// be true for Exited to fire, which is what restores this action afterwards. Only when
        /// Start returns true is the action rewired to ShowWaitingOrClosingMessage, so pressing the
        /// button again while the wizard runs shows a message instead of launching a second wizard.
        /// </summary>
        private void OnBackupRestoreAlignData() {
            var backupRestoreWizardProcess = new Process();
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            backupRestoreWizardProcess.StartInfo.WorkingDirectory = dir;
            backupRestoreWizardProcess.StartInfo.FileName = Path.Combine(dir, @"BackupRestoreAlignDataWizard.exe");
            backupRestoreWizardProcess.StartInfo.UseShellExecute = false;
            backupRestoreWizardProcess.EnableRaisingEvents = true;
            backupRestoreWizardProcess.Exited += BackupToolExited;
            if (backupRestoreWizardProcess.Start())
            {
                _backupAction.Action = ShowWaitingOrClosingMessage;
            }
        }

        /// <summary>
        /// Unsubscribes from and disposes the finished process, then points the action back at
        /// OnBackupRestoreAlignData so the wizard can be launched again. The action is restored
        /// only when the lifecycle service exists and the host is not exiting; otherwise it keeps
        /// showing the waiting or closing message.
        /// </summary>
        private void BackupToolExited(object sender, EventArgs e)
        {
            var backupRestoreWizardProcess = (Process)sender;
            backupRestoreWizardProcess.Exited -= BackupToolExited;
            backupRestoreWizardProcess.Dispose();
            var lifecycle = InstrumentServiceProvider.GetService<IHostLifeCycle>();
            if (lifecycle != null && !lifecycle.IsExiting)
            {
                _backupAction.Action = OnBackupRestoreAlignData;
            }
        }

        /// <summary>
        /// Runs when the backup action is pressed while the wizard is running. The box has no
        /// buttons and closes itself after three seconds; if the host is exiting it shows an
        /// information notice that the application is closing, otherwise a warning that the align
        /// tool is waiting for input.
        /// </summary>
        private void ShowWaitingOrClosingMessage()
        {
            var msgBox = new XMessageBox();
            msgBox.Placement = Placement.Center;
            msgBox.Buttons = DialogButtons.Nothing;
            msgBox.SecondsUntilAutoClose = 3; // about the time the host is going to be maximized.

            var lifecycle = InstrumentServiceProvider.GetService<IHostLifeCycle>();
            if (lifecycle.IsExiting)
            {
                msgBox.Icon = MessageBoxIcon.Information;
                msgBox.Message = SoftpanelResources.XsaClosing;
            }
            else
            {
                msgBox.Icon = MessageBoxIcon.Warning;
                msgBox.Message = SoftpanelResources.WaitingForAlignToolInput;
            }

            DialogService.Show(msgBox);
        }

        #endregion

        /// <summary>
        /// Navigation handlers: each switches to the child page stored for it in Initialize.
        /// </summary>
        public void OnAlignNow()
        {
            SwitchPage(AlignNowPanel);
        }

        public void OnShowAlignmentStatistics()
        {
            SwitchPage(AlignStatsPanel);
        }

        public void OnTimebaseDAC()
        {
            SwitchPage(TimebaseDacPanel);
        }

        public void OnAdvanced()
        {
            SwitchPage(AdvancedPanel);
        }
        #endregion

        /// <summary>
        /// Adds nothing beyond the base page's Opening.
        /// </summary>
        public override void Opening()
        {
            base.Opening();
        }
    }
}
