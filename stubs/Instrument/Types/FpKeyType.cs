// Stand-in for the instrument core's front-panel key kinds (Agilent.SA.IACUI).
namespace Agilent.SA.IACUI
{
    // None is the default value, so a key that maps to nothing is not taken for a real key.
    public enum FpKeyType
    {
        None = 0,
        Mode,
        System,
        Preset,
        Presets,
        Restart,
        Save,
        Recall,
        QuickSave,
        Undo,
        Redo,
        TouchDisable,
        Active,
        Span,
        Amplitude,
        BW,
        Trig,
        Sweep,
        InstState,
        Marker,
        MarkerFunction,
        UpperControls,
        PageUp,
        PageDown,
        Horizontal,
        Vertical
    }
}
