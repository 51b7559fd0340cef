/*
 * Signal-analyzer status toolbar. It sets icon visibility from license flags and connects the
 * toolbar's Undo and Redo action values to the IUndoRedoManager service. Each change to the
 * undo/redo lists updates both buttons' read-only state and tooltip on the UI thread, and Dispose
 * detaches that handler again.
 */
using System;

using Keysight.XFramework.Common;
using Keysight.XFramework.Presentation.Hosts;
using Keysight.XFramework.Presentation;
using Agilent.SA.Utils;
using Agilent.SA.InstInterfaces;
using FrameworkCore;
using Keysight.SA.Data;

namespace Xsa.Presentation.Host
    {
    /// <summary>
    /// Host StatusToolbar view model class for Signal Analyzers.
    /// </summary>
    public class SaStatusToolBarViewModel : StatusToolBarViewModel
        {
        LocalActionValue _undo;
        LocalActionValue _redo;

        IUndoRedoManager _undoRedoManager;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="serviceContext"></param>
        public SaStatusToolBarViewModel(InstrumentHostViewModel parent, ServiceContext serviceContext)
            : base(parent, serviceContext)
            {
            // Initialize runs only when the object is exactly this type; for a derived type this
            // constructor skips it.
            if (GetType() == typeof(SaStatusToolBarViewModel))
                {
                Initialize();
                }
            }

        protected void Initialize()
            {
            base.Initialize();
            bool launchingProgramsAllowed = LicenseUtil.IsLaunchingProgramsAllowed;
            bool diskAccessAllowed = LicenseUtil.IsDiskAccessAllowed;
            FilePanelVM.ShowFileExplorer.Value = launchingProgramsAllowed;
            ShowWindowsIcon.Value = launchingProgramsAllowed;
            ShowFileIcon.Value = diskAccessAllowed;

            // The service must be registered: it is used without a null check, and the event is
            // subscribed right away.
            _undoRedoManager = InstrumentServiceProvider.GetService<IUndoRedoManager>();
            _undoRedoManager.UndoRedoListsChanged += OnUndoRedoListsChanged;

            // "Undo" must be a LocalActionValue, or the as cast gives null and setting Action
            // throws; the same holds for "Redo".
            _undo = this.Values["Undo"] as LocalActionValue;
            _undo.Action = () =>
                {
                    // Peeking first means pressing Undo on an empty list does nothing; Redo works
                    // the same way.
                    IUndoRedoItem item = _undoRedoManager.PeekUndo();
                    if (item != null)
                        _undoRedoManager.Undo();
                };

            _redo = this.Values["Redo"] as LocalActionValue;
            _redo.Action = () =>
                {
                    IUndoRedoItem item = _undoRedoManager.PeekRedo();
                    if (item != null)
                        _undoRedoManager.Redo();
                };

            // Sets the buttons' initial state without waiting for the first change event.
            OnUndoRedoListsChanged(this, null);
            }

        private void OnUndoRedoListsChanged(object sender, EventArgs e)
            {
            // The event can come from any thread, so the call is queued again on the view model's
            // dispatcher before UI-bound values are touched.
            if (!Dispatcher.CheckAccess())
                {
                Dispatcher.BeginInvoke((Action<Object, EventArgs>)OnUndoRedoListsChanged, sender, e);
                return;
                }

            if (_undo != null)
                {
                // A missing manager leaves the button read-only, and its tooltip becomes null when
                // there is nothing to undo.
                _undo.IsReadOnly = !(_undoRedoManager?.CanUndo ?? false);
                _undo.ToolTipFunc = _undoRedoManager?.UndoItem?.LabelFunc;
                }
            if (_redo != null)
                {
                _redo.IsReadOnly = !(_undoRedoManager?.CanRedo ?? false);
                _redo.ToolTipFunc = _undoRedoManager?.RedoItem?.LabelFunc;
                }
            }

        /// <summary>
        /// Forces Undo/Redo items to update.
        /// </summary>
        /// <remarks>The Undo/Redo items are normally updated when a certain data parameter changes.
        /// This method allows a Plugin to cause an update without changing that parameter.</remarks>
        public void UpdateUndoRedoLists()
            {
            OnUndoRedoListsChanged(this, System.EventArgs.Empty);
            }

        /// <summary>
        /// Overridden as empty, so the base class's list-change handling does nothing here;
        /// OnUndoRedoListsChanged does the work.
        /// </summary>
        protected override void UndoListsChanged(object sender, EventArgs e)
            {
            }

        protected override void Dispose(bool isDisposing)
            {
            if (isDisposing)
                {
                if (_undoRedoManager != null)
                    {
                    _undoRedoManager.UndoRedoListsChanged -= OnUndoRedoListsChanged;
                    }
                }

            base.Dispose(isDisposing);
            }
        }
    }
