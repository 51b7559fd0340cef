/*
 * System dialog model whose panels depend on the instrument product family, with Undo and Redo
 * buttons tied to the instrument's undo manager. Initialization adds the panels, shows the
 * buttons, wires each button's action to the manager and subscribes to the manager's list-change
 * event. Every change then updates the buttons' read-only state and tooltips on the UI thread.
 * Dispose drops the subscription.
 */
namespace Xsa.Presentation.Host
{
    using System;
    using Agilent.SA.InstInterfaces;
    using Agilent.SA.Utils;
    using Keysight.SA.InstConfInterfaces;
    using Keysight.XFramework.Common;
    using Keysight.XFramework.Presentation;
    using Keysight.XFramework.Presentation.Hosts;
    using Keysight.SA.Data;

    /// <summary>
    /// The model for the System Dialog
    /// </summary>
    public class UxaSystemDialogViewModel : SystemDialogViewModel
    {
        private LocalActionValue _undo;
        private LocalActionValue _redo;
        private IUndoRedoManager _undoRedoManager;

        public UxaSystemDialogViewModel(IViewDataEx model, IViewModel parent, Locator viewLocator, ServiceContext serviceContext)
            : base(model, parent, viewLocator, serviceContext)
        {
            if (this.GetType() == typeof(UxaSystemDialogViewModel))
            {
                // Only the exact class initializes here, passing the constructor's model on to
                // each panel.
                this.Initialize(model);
            }
        }

        protected void Initialize(IViewDataEx model)
        {
            // Base initialization runs before any panel is added.
            this.Initialize();
            // UXG gets six panels without Alignments, MSA gets six without Power On, and any other
            // family gets all ten, adding Security, Diagnostics and Service. Each panel gets its
            // own child locator named after it.
            if (LicenseUtil.InstrumentProductFamily == ProductFamilyEnum.UXG)
            {
                this.AddChild(new MainSystemPanelViewModel(model, this, this.ViewLocator.CreateChild("System"), this.ServiceContext), true, false);
                this.AddChild(new IOConfigPanelViewModel(model, this, this.ViewLocator.CreateChild("IOConfig"), this.ServiceContext), true, false);
                this.AddChild(new UserInterfacePanelViewModel(model, this, this.ViewLocator.CreateChild("UserInterface"), this.ServiceContext), true, false);
                this.AddChild(new PowerOnPanelViewModel(model, this, this.ViewLocator.CreateChild("PowerOn"), this.ServiceContext), true, false);
                this.AddChild(new RestoreDefaultsPanelViewModel(model, this, this.ViewLocator.CreateChild("RestoreDefaults"), this.ServiceContext), true, false);
                this.AddChild(new LicensingPanelViewModel(model, this, this.ViewLocator.CreateChild("Licensing"), this.ServiceContext), true, false);
            }
            else if (LicenseUtil.InstrumentProductFamily == ProductFamilyEnum.MSA)
            {
                this.AddChild(new MainSystemPanelViewModel(model, this, this.ViewLocator.CreateChild("System"), this.ServiceContext), true, false);
                this.AddChild(new IOConfigPanelViewModel(model, this, this.ViewLocator.CreateChild("IOConfig"), this.ServiceContext), true, false);
                this.AddChild(new UserInterfacePanelViewModel(model, this, this.ViewLocator.CreateChild("UserInterface"), this.ServiceContext), true, false);
                this.AddChild(new RestoreDefaultsPanelViewModel(model, this, this.ViewLocator.CreateChild("RestoreDefaults"), this.ServiceContext), true, false);
                this.AddChild(new AlignmentsPanelViewModel(model, this, this.ViewLocator.CreateChild("Alignments"), this.ServiceContext), true, false);
                this.AddChild(new LicensingPanelViewModel(model, this, this.ViewLocator.CreateChild("Licensing"), this.ServiceContext), true, false);
            }
            else
            {
                this.AddChild(new MainSystemPanelViewModel(model, this, this.ViewLocator.CreateChild("System"), this.ServiceContext), true, false);
                this.AddChild(new IOConfigPanelViewModel(model, this, this.ViewLocator.CreateChild("IOConfig"), this.ServiceContext), true, false);
                this.AddChild(new UserInterfacePanelViewModel(model, this, this.ViewLocator.CreateChild("UserInterface"), this.ServiceContext), true, false);
                this.AddChild(new PowerOnPanelViewModel(model, this, this.ViewLocator.CreateChild("PowerOn"), this.ServiceContext), true, false);
                this.AddChild(new RestoreDefaultsPanelViewModel(model, this, this.ViewLocator.CreateChild("RestoreDefaults"), this.ServiceContext), true, false);
                this.AddChild(new AlignmentsPanelViewModel(model, this, this.ViewLocator.CreateChild("Alignments"), this.ServiceContext), true, false);
                this.AddChild(new LicensingPanelViewModel(model, this, this.ViewLocator.CreateChild("Licensing"), this.ServiceContext), true, false);
                this.AddChild(new SecurityPanelViewModel(model, this, this.ViewLocator.CreateChild("Security"), this.ServiceContext), true, false);
                this.AddChild(new DiagnosticsPanelViewModel(model, this, this.ViewLocator.CreateChild("Diagnostics"), this.ServiceContext), true, false);
                this.AddChild(new ServicePanelViewModel(model, this, this.ViewLocator.CreateChild("Service"), this.ServiceContext), true, false);
            }

            // Adding Undo and Redo to the System Dialog
            this.HideUndoRedo.Value = false;
            this.AddUndoRedo();
        }

        private void AddUndoRedo()
        {
            // Assumes the service is registered. Subscribing happens before the initial sync
            // below, so later changes are not missed.
            _undoRedoManager = InstrumentServiceProvider.GetService<IUndoRedoManager>();
            _undoRedoManager.UndoRedoListsChanged += this.OnUndoRedoListsChanged;

            // Undo and Redo must already exist in Values as LocalActionValue entries; otherwise
            // the cast gives null and setting Action throws.
            _undo = this.Values["Undo"] as LocalActionValue;
            _undo.Action = () =>
            {
                // Checking the top of the stack first makes a press with nothing to undo a no-op.
                if (_undoRedoManager.PeekUndo() != null)
                {
                    _undoRedoManager.Undo();
                }
            };

            _redo = this.Values["Redo"] as LocalActionValue;
            _redo.Action = () =>
            {
                // Same guard for an empty redo stack.
                if (_undoRedoManager.PeekRedo() != null)
                {
                    _undoRedoManager.Redo();
                }
            };

            // Called directly with null EventArgs so the buttons reflect the current stacks right
            // away instead of waiting for the first event.
            this.OnUndoRedoListsChanged(this, null);
        }

        private void OnUndoRedoListsChanged(object sender, EventArgs e)
        {
            // The event may arrive on another thread. The handler then re-queues itself on the
            // dispatcher with the same arguments and returns, and the queued call passes this
            // check and does the update.
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvoke(new Action<object, EventArgs>(this.OnUndoRedoListsChanged), sender, e);
                return;
            }

            if (_undo != null)
            {
                // A missing manager counts as nothing to undo, so the button becomes read-only.
                // The tooltip takes the undo item's label delegate, or null when there is no undo
                // item.
                _undo.IsReadOnly = !(_undoRedoManager?.CanUndo ?? false);
                _undo.ToolTipFunc = _undoRedoManager?.UndoItem?.LabelFunc;
            }

            if (_redo != null)
            {
                // Mirrors the undo logic for the redo side.
                _redo.IsReadOnly = !(_undoRedoManager?.CanRedo ?? false);
                _redo.ToolTipFunc = _undoRedoManager?.RedoItem?.LabelFunc;
            }
        }

        protected override void Dispose(bool isDisposing)
        {
            // Unsubscribing stops the manager's event from keeping a reference to this disposed
            // dialog and calling into it.
            if (isDisposing && null != _undoRedoManager)
            {
                _undoRedoManager.UndoRedoListsChanged -= this.OnUndoRedoListsChanged;
            }

            base.Dispose(isDisposing);
        }
    }
}
