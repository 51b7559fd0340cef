/*
 * Hosts a debug page that owns five child pages: binding errors, object tracker, automated FP
 * test, measurement state and system state. The constructor creates each child with the shared
 * view data and service context and a locator child of its own, then adds it as a child.
 * Initialize registers one action per child that switches to that page, plus a build info string
 * and a Dump action that builds an object tracker report.
 */
using System;
using System.Diagnostics;

using Agilent.SA.Application.ResourceCatalog;
using Keysight.XFramework.Common;
using Keysight.XFramework.Common.Infrastructure;
using Keysight.XFramework.Presentation;
using Agilent.SA.InstInterfaces;

namespace Xsa.Presentation.Host
{
    [View(typeof(DebugPanelView))]
    class DebugPanelViewModel : DialogPageViewModelEx
    {

        /// <summary>
        /// The MeasurementState and SystemState actions have no typed property here and are
        /// reachable only by their key in Values.
        /// </summary>
        public ActionValue ShowBindingErrorList { get { return (ActionValue)this.Values["ShowBindingErrorList"]; } }
        public ActionValue ShowObjectTracker { get { return (ActionValue)this.Values["ShowObjectTracker"]; } }
        public LocalStringValue TitanVersionInfo { get { return (LocalStringValue)this.Values["TitanVersionInfo"]; } }
        public ActionValue Dump { get { return (ActionValue)this.Values["Dump"]; } }
        public ActionValue AutomatedFPTest { get { return (ActionValue)this.Values["AutomatedFPTest"]; } }

        private DiagnosticBindingErrorListViewModel _bindingErrorListPanel;
        private DiagnosticObjectTrackerViewModel _objectTrackerPanel;
        private AutomatedFPTestViewModel _automatedFPTestPanel;
        private MeasurementStateViewModel _measurementStatePanel;
        private SystemStateViewModel _systemStatePanel;

        public DebugPanelViewModel(IViewDataEx viewData,
            IViewModel parent,
            Locator viewLocator,
            ServiceContext serviceContext)
            : base(viewData, parent, viewLocator, serviceContext)
        {
            // Initialize runs before the child fields below are assigned; its SwitchPage lambdas
            // read those fields only when an action is pressed, by which time the constructor has
            // set them.
            if (this.GetType() == typeof(DebugPanelViewModel))
            {
                this.Initialize();
            }

            // Each child gets its own locator from CreateChild under a distinct name, while
            // sharing this page's ViewData and the same service context.
            this.AddChild(
                _bindingErrorListPanel = new DiagnosticBindingErrorListViewModel(this.ViewData, this,
                    this.ViewLocator.CreateChild("BindingErrorList"), serviceContext));

            this.AddChild(
                _objectTrackerPanel = new DiagnosticObjectTrackerViewModel(this.ViewData, this,
                    this.ViewLocator.CreateChild("ObjectTracker"), serviceContext));

            this.AddChild(
                _automatedFPTestPanel = new AutomatedFPTestViewModel(this.ViewData, this,
                this.ViewLocator.CreateChild("AutomatedFPTest"), serviceContext));

            this.AddChild(
                _measurementStatePanel = new MeasurementStateViewModel(this.ViewData, this,
                this.ViewLocator.CreateChild("MeasurementState"), serviceContext));

            this.AddChild(
                _systemStatePanel = new SystemStateViewModel(this.ViewData, this,
                this.ViewLocator.CreateChild("SystemState"), serviceContext));


        }

        protected void Initialize()
        {
            base.Initialize();
            // The page name is the fixed text "Debug", unlike the other pages, whose names come
            // from SoftpanelResources.
            this.Name.GetFunction = () => "Debug";

            ActionValue action = new ActionValue("ShowBindingErrorList");
            action.LabelFunc = SoftpanelResources.Methods.ShowBindingErrorList;
            action.Action = () => SwitchPage(_bindingErrorListPanel);
            this.AddValue(action);

            action = new ActionValue("ShowObjectTracker");
            action.LabelFunc = SoftpanelResources.Methods.ShowObjectTracker;
            action.Action = () => SwitchPage(_objectTrackerPanel);
            this.AddValue(action);

            LocalStringValue info = new LocalStringValue("TitanVersionInfo");
            // The \n splits the branch and timestamp onto a second line below the title.
            info.Value = string.Format("Titan build info:\nBranch:{0} / Date:{1}",
                VersionInfo.Branch, VersionInfo.BuildTimeStamp);
            this.AddValue(info);

            action = new ActionValue("Dump");
            action.LabelFunc = () => "Dump";
            action.Action = OnDump;
            this.AddValue(action);

            action = new ActionValue("AutomatedFPTest");
            action.LabelFunc = SoftpanelResources.Methods.AutomatedFPTest;
            action.Action = () => SwitchPage(_automatedFPTestPanel);
            this.AddValue(action);


            action = new ActionValue("MeasurementState");
            action.LabelFunc = () => "Measurement State";
            action.Action = () => SwitchPage(_measurementStatePanel);
            this.AddValue(action);

            action = new ActionValue("SystemState");
            action.LabelFunc = () => "System State";
            action.Action = () => SwitchPage(_systemStatePanel);
            this.AddValue(action);
        }

        private void OnDump()
        {
            // The report gets its object tracker section first, and only then is it passed to
            // ObjectTracker.GenerateReport.
            DiagnosticReport report = new DiagnosticReport();

            report.AddObjectTracker();

            ObjectTracker.GenerateReport(report);
        }

    }
}
