// Stand-in for the instrument core's undo/redo manager and measurement sequencer (Agilent.SA.InstInterfaces).
namespace Agilent.SA.InstInterfaces
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Agilent.SA.Application;

    // Two stacks of items. A transaction runs its change, then records its item and drops (and
    // disposes) whatever could be redone.
    public class UndoRedoManager : IUndoRedoManager
    {
        private readonly object _lock = new object();
        private readonly Stack<IUndoRedoItem> _undo = new Stack<IUndoRedoItem>();
        private readonly Stack<IUndoRedoItem> _redo = new Stack<IUndoRedoItem>();

        public event EventHandler UndoRedoListsChanged;

        public bool CanUndo
        {
            get { return PeekUndo() != null; }
        }

        public bool CanRedo
        {
            get { return PeekRedo() != null; }
        }

        public IUndoRedoItem UndoItem
        {
            get { return PeekUndo(); }
        }

        public IUndoRedoItem RedoItem
        {
            get { return PeekRedo(); }
        }

        // The change is undone by making the measurement that was current before it current again.
        public void TransactChange(Func<string> labelFunc, Action change)
        {
            IApplicationContainer container = InstrumentServiceProvider.GetService<IApplicationContainer>();
            IApplication application = container != null ? container.CurrentApplication as IApplication : null;
            TransactChange(new MeasurementChange(labelFunc, application, change), change);
        }

        public void TransactChange(IUndoRedoItem item, Action change)
        {
            change();
            List<IUndoRedoItem> dropped;
            lock (_lock)
            {
                _undo.Push(item);
                dropped = new List<IUndoRedoItem>(_redo);
                _redo.Clear();
            }

            foreach (IDisposable disposable in dropped.OfType<IDisposable>())
            {
                disposable.Dispose();
            }

            OnListsChanged();
        }

        public IUndoRedoItem PeekUndo()
        {
            lock (_lock)
            {
                return _undo.Count > 0 ? _undo.Peek() : null;
            }
        }

        public IUndoRedoItem PeekRedo()
        {
            lock (_lock)
            {
                return _redo.Count > 0 ? _redo.Peek() : null;
            }
        }

        public void Undo()
        {
            IUndoRedoItem item;
            lock (_lock)
            {
                if (_undo.Count == 0)
                {
                    return;
                }

                item = _undo.Pop();
            }

            item.Undo();
            lock (_lock)
            {
                _redo.Push(item);
            }

            OnListsChanged();
        }

        public void Redo()
        {
            IUndoRedoItem item;
            lock (_lock)
            {
                if (_redo.Count == 0)
                {
                    return;
                }

                item = _redo.Pop();
            }

            item.Redo();
            lock (_lock)
            {
                _undo.Push(item);
            }

            OnListsChanged();
        }

        private void OnListsChanged()
        {
            EventHandler changed = UndoRedoListsChanged;
            if (changed != null)
            {
                changed(this, EventArgs.Empty);
            }
        }

        private sealed class MeasurementChange : IUndoRedoItem
        {
            private readonly IApplication _application;
            private readonly IMeasurement _before;
            private readonly Action _change;

            public MeasurementChange(Func<string> labelFunc, IApplication application, Action change)
            {
                LabelFunc = labelFunc;
                _application = application;
                _before = application != null ? application.CurrentMeasurement : null;
                _change = change;
            }

            public Func<string> LabelFunc { get; private set; }

            public void Undo()
            {
                if (_application != null && _before != null)
                {
                    _application.CurrentMeasurement = _before;
                }
            }

            public void Redo()
            {
                _change();
            }
        }
    }

    public class MultiMeasurementSequencer : IMultiMeasurementSequencer
    {
        public bool IsPaused { get; private set; }

        public void Pause()
        {
            IsPaused = true;
        }

        public void Resume()
        {
            IsPaused = false;
        }
    }
}
