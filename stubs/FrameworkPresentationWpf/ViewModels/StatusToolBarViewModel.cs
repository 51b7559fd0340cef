// Stand-in for the UI framework's status tool bar (Keysight.XFramework.Presentation.Hosts.StatusToolBarViewModel):
// Undo/Redo buttons that follow the instrument's undo manager, the edit-mode and icon switches, the file panel.
namespace Keysight.XFramework.Presentation.Hosts
{
    using System;

    using Agilent.SA.InstInterfaces;
    using Keysight.XFramework.Common;
    using Keysight.XFramework.Presentation;

    /// <summary>The file panel of the status tool bar.</summary>
    public class FilePanelViewModel : ViewModelBase
    {
        public FilePanelViewModel(IViewModel parent, ServiceContext serviceContext)
            : base(parent, parent.ViewLocator.CreateChild("FilePanel"), serviceContext)
        {
            ShowFileExplorer = new LocalBoolValue("ShowFileExplorer");
            AddValue(ShowFileExplorer);
            Initialize();
        }

        public LocalBoolValue ShowFileExplorer { get; private set; }
    }

    /// <summary>The host's status tool bar: Undo/Redo buttons that follow the undo manager, edit-mode and icon switches.</summary>
    public class StatusToolBarViewModel : ViewModelBase
    {
        private IUndoRedoManager m_undoRedoManager;

        public StatusToolBarViewModel(IViewModel parent, ServiceContext serviceContext)
            : base(parent, parent == null ? null : parent.ViewLocator.CreateChild("StatusToolBar"), serviceContext)
        {
            if (GetType() == typeof(StatusToolBarViewModel))
            {
                Initialize();
            }
        }

        public FilePanelViewModel FilePanelVM { get; private set; }

        public LocalBoolValue ShowWindowsIcon { get; private set; }

        public LocalBoolValue ShowFileIcon { get; private set; }

        public LocalBoolValue EnableEditModeIcon { get; private set; }

        public LocalBoolValue EditMode { get; private set; }

        private StatusIndicatorBaseViewModel m_statusIndicator;

        /// <summary>The status indicator shown in the tool bar.</summary>
        public StatusIndicatorBaseViewModel StatusIndicator
        {
            get { return m_statusIndicator; }
            set
            {
                m_statusIndicator = value;
                NotifyOfPropertyChange("StatusIndicator");
            }
        }

        /// <summary>Adds the values and follows the instrument's undo manager, when there is one.</summary>
        protected new void Initialize()
        {
            base.Initialize();
            FilePanelVM = new FilePanelViewModel(this, ServiceContext);
            AddChild(FilePanelVM, false, false);
            ShowWindowsIcon = new LocalBoolValue("ShowWindowsIcon");
            AddValue(ShowWindowsIcon);
            ShowFileIcon = new LocalBoolValue("ShowFileIcon");
            AddValue(ShowFileIcon);
            EnableEditModeIcon = new LocalBoolValue("EnableEditModeIcon");
            AddValue(EnableEditModeIcon);
            EditMode = new LocalBoolValue("EditMode");
            AddValue(EditMode);

            m_undoRedoManager = InstrumentServiceProvider.GetService<IUndoRedoManager>();
            AddValue(new LocalActionValue("Undo")
            {
                Action = () => { if (m_undoRedoManager != null && m_undoRedoManager.CanUndo) { m_undoRedoManager.Undo(); } },
            });
            AddValue(new LocalActionValue("Redo")
            {
                Action = () => { if (m_undoRedoManager != null && m_undoRedoManager.CanRedo) { m_undoRedoManager.Redo(); } },
            });
            if (m_undoRedoManager != null)
            {
                m_undoRedoManager.UndoRedoListsChanged += UndoListsChanged;
            }
            UndoListsChanged(this, EventArgs.Empty);
        }

        /// <summary>The undo manager's lists changed: Undo and Redo are read-only when there is nothing to undo or redo.</summary>
        protected virtual void UndoListsChanged(object sender, EventArgs e)
        {
            Values["Undo"].IsReadOnly = m_undoRedoManager == null || !m_undoRedoManager.CanUndo;
            Values["Redo"].IsReadOnly = m_undoRedoManager == null || !m_undoRedoManager.CanRedo;
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing && m_undoRedoManager != null)
            {
                m_undoRedoManager.UndoRedoListsChanged -= UndoListsChanged;
            }
            base.Dispose(isDisposing);
        }
    }
}
