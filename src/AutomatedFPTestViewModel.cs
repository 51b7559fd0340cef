/*
 * Provides a debug page with two actions that start and stop UI recording through WpfUITester.
 * Starting calls StartRecording directly. Stopping first asks for an .xml target path with a save
 * dialog, and the path reaches StopRecording only when the user confirms. The constructor
 * registers each action and hint under a string key, and the typed properties look up those same
 * keys.
 */
using System;
using Keysight.XFramework.Common;
using Keysight.XFramework.Presentation;
using Agilent.SA.IACUI.KeyLogTester;
using Agilent.SA.Application.ResourceCatalog;
using Microsoft.Win32;

namespace Xsa.Presentation.Host
{
    [View(typeof(AutomatedFPTestView))]
    class AutomatedFPTestViewModel : DialogPageViewModelEx<IViewData>
    {
        /// <summary>
        /// Each property casts the value stored under its key, so the key must match the one given
        /// to the value's constructor below.
        /// </summary>
        public ActionValue StartLogging { get { return (ActionValue)this.Values["StartLogging"]; } }
        public ActionValue StopLogging { get { return (ActionValue)this.Values["StopLogging"]; } }
        public LocalStringValue StartLoggingHint { get { return (LocalStringValue)this.Values["StartLoggingHint"]; } }
        public LocalStringValue StopLoggingHint { get { return (LocalStringValue)this.Values["StopLoggingHint"]; } }

        public AutomatedFPTestViewModel(IViewData model, IViewModel parent, Locator viewLocator,
            ServiceContext serviceContext)
            : base(model, parent, viewLocator, serviceContext)
        {
            // Initialize runs only when the object's exact type is this class, so a derived class
            // has to call it itself.
            if (this.GetType() == typeof(AutomatedFPTestViewModel))
                this.Initialize();

            ActionValue action = new ActionValue("StartLogging");
            action.LabelFunc = SoftpanelResources.Methods.StartLogging;
            action.Action = OnStartLogging;
            this.AddValue(action);

            action = new ActionValue("StopLogging");
            action.LabelFunc = SoftpanelResources.Methods.StopLogging;
            action.Action = OnStopLogging;
            this.AddValue(action);

            LocalStringValue hint = new LocalStringValue("StartLoggingHint");
            hint.Value = "Start logging in current mode, measurement and view.";
            this.AddValue(hint);

            hint = new LocalStringValue("StopLoggingHint");
            hint.Value = "Stop logging and saved the recorded data to the xml file.";
            this.AddValue(hint);
        }

        #region Private methods

        private void OnStartLogging()
        {
            WpfUITester.StartRecording();
        }

        private void OnStopLogging()
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.FilterIndex = 1;
            saveFileDialog.Filter = "xml files (*.xml)|*.xml";
            // ShowDialog returns a nullable bool, so only an explicit true gets through; cancel
            // (false) and null both skip StopRecording.
            if (true == saveFileDialog.ShowDialog())
            {
                WpfUITester.StopRecording(saveFileDialog.FileName);
            }
        }
        #endregion
    }
}
