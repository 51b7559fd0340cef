// Stand-in for the instrument core's state, save/recall, undo/redo and sequencer interfaces (Agilent.SA.InstInterfaces).
namespace Agilent.SA.InstInterfaces
{
    using System;

    public interface ISaveRecall
    {
        void Preset(PresetType presetType);
    }

    public interface IStateManager : ISaveRecall
    {
        void QuickSave();

        void SaveUserPresetState();

        void RecallState(string fileName);
    }

    public interface ISaveRecallService
    {
        string GetUniqueFilePath(string filePath);
    }

    public interface IUndoRedoUnit
    {
        void Undo();

        void Redo();
    }

    public interface IUndoRedoItem : IUndoRedoUnit
    {
        Func<string> LabelFunc { get; }
    }

    public interface IUndoRedoManager
    {
        event EventHandler UndoRedoListsChanged;

        bool CanUndo { get; }

        bool CanRedo { get; }

        IUndoRedoItem UndoItem { get; }

        IUndoRedoItem RedoItem { get; }

        void TransactChange(Func<string> labelFunc, Action change);

        void TransactChange(IUndoRedoItem item, Action change);

        IUndoRedoItem PeekUndo();

        IUndoRedoItem PeekRedo();

        void Undo();

        void Redo();
    }

    public interface IMultiMeasurementSequencer
    {
        void Pause();

        void Resume();
    }
}
