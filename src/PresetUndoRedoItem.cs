/*
 * Undo entry for a preset. When disk access is allowed, it saves the whole application state to a
 * temporary file as it is built. Undo recalls that file and puts back the measurement that was
 * current before the preset, remembering the one in effect after it. Redo reruns the preset and
 * switches back to that remembered measurement. Dispose deletes the saved files.
 */
namespace Xsa.Presentation.Host
{
    using System;
    using Keysight.SA.Data;
    using Agilent.SA.Serialize;
    using System.IO;
    using Agilent.SA.Application;
    using Agilent.SA.InstInterfaces;
    using Agilent.SA.Application.ResourceCatalog;
    using Agilent.SA.Utils;
    using Keysight.XFramework.Common;
    using Keysight.XFramework.Presentation;

    internal class PresetUndoRedoItem : UndoRedoItem
    {
        private System.Action _presetAction;
        private string _stateFile;
        private string _tempFile;
        private IApplication _application;
        private IMeasurement _redoMeasurement;

        public PresetUndoRedoItem(
            IApplication app, IMeasurement meas, Func<string> labelFunc, System.Action presetAction)
            : base(SoftpanelResources.ModePreset, meas, labelFunc, false)
        {
            _application = app;
            _presetAction = presetAction;
            if (LicenseUtil.IsDiskAccessAllowed)
            {
                // Example: a temp name like "tmp5A3.tmp" becomes "tmp5A3.state". The empty .tmp
                // file that GetTempFileName created keeps the name taken until Dispose deletes both.
                _tempFile = Path.GetTempFileName();
                _stateFile = _tempFile.Replace(".tmp", ".state");
                app.SaveState((int)StateSource.All, _stateFile, FileType.StateDataOnly);
            }
        }

        /// <summary>
        /// Left empty, so units handed to this item are dropped.
        /// </summary>
        public override void Add(IUndoRedoUnit unit)
        {
        }

        public override void Undo()
        {
            // restore application state
            if (_application != null && _measurement != null)
            {
                IStateManager stateManager = InstrumentServiceProvider.GetService<IStateManager>();
                // An empty _stateFile means no snapshot was taken because disk access was not
                // allowed, so only the measurement is switched.
                if (stateManager != null && !string.IsNullOrEmpty(_stateFile))
                {
                    stateManager.RecallState(_stateFile);
                }

                _redoMeasurement = _application.CurrentMeasurement;
                _application.CurrentMeasurement = _measurement;
            }
        }

        public override void Redo()
        {
            // Relies on an earlier Undo having set _redoMeasurement.
            _presetAction();
            _application.CurrentMeasurement = _redoMeasurement;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Deletes both the .state snapshot and the placeholder .tmp file; skipped when no
                // snapshot was made.
                if (!string.IsNullOrEmpty(_stateFile))
                {
                    File.Delete(_stateFile);
                    File.Delete(_tempFile);
                }
            }

            base.Dispose(disposing);
        }
    }
}
