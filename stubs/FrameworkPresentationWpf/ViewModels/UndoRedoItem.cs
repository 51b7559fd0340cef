// Stand-in for the UI framework's undo item (Keysight.XFramework.Presentation.UndoRedoItem): one named change of a
// measurement, made of units that are undone in reverse order and redone in order.
namespace Keysight.XFramework.Presentation
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    using Agilent.SA.Application;
    using Agilent.SA.InstInterfaces;

    public class UndoRedoItem : IUndoRedoItem, IDisposable
    {
        protected IMeasurement _measurement;
        private readonly List<IUndoRedoUnit> m_units = new List<IUndoRedoUnit>();

        /// <summary><paramref name="restoreMeasurement"/>: make the measurement current in its application before undoing or redoing.</summary>
        public UndoRedoItem(string name, IMeasurement measurement, Func<string> labelFunc, bool restoreMeasurement)
        {
            Name = name;
            _measurement = measurement;
            LabelFunc = labelFunc;
            RestoreMeasurement = restoreMeasurement;
        }

        public string Name { get; private set; }

        public Func<string> LabelFunc { get; private set; }

        public bool RestoreMeasurement { get; private set; }

        public ReadOnlyCollection<IUndoRedoUnit> Units
        {
            get { return m_units.AsReadOnly(); }
        }

        public virtual void Add(IUndoRedoUnit unit)
        {
            m_units.Add(unit);
        }

        public virtual void Undo()
        {
            MakeMeasurementCurrent();
            for (int i = m_units.Count - 1; i >= 0; i--)
            {
                m_units[i].Undo();
            }
        }

        public virtual void Redo()
        {
            MakeMeasurementCurrent();
            foreach (IUndoRedoUnit unit in m_units)
            {
                unit.Redo();
            }
        }

        private void MakeMeasurementCurrent()
        {
            if (RestoreMeasurement && _measurement != null && _measurement.ParentApplication != null
                && _measurement.ParentApplication.CurrentMeasurement != _measurement)
            {
                _measurement.ParentApplication.CurrentMeasurement = _measurement;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>Disposes the units that are disposable.</summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (IUndoRedoUnit unit in m_units)
                {
                    IDisposable disposable = unit as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
                m_units.Clear();
            }
        }
    }
}
